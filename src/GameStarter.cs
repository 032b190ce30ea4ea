/*
 * Spawns the match's summoners when the game scene starts and resets the per-match counters. The
 * first summoner becomes the keyboard-controlled player and later ones are AI at random positions.
 * Animation sets are handed out in turn from the player's selected set so AI summoners skip that
 * set. AddSummoner can also be called mid-game, when the new summoner receives the upgrades
 * collected so far.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStarter : MonoBehaviour
{
    [SerializeField] private GameObject SorcererPrefab;
    
    private static GameStarter instance;
    public static GameStarter Instance { get => instance; private set => instance = value; }

    private int currentIndex = 0;
    // Start is called before the first frame update
    void Start()
    {
        Instance = this;

        GameData.SummonersRemaining = 0;
        GameData.UpgradesCollected = 0;

        // With no sprite chosen in the menu, a random animation set is picked, and it is written
        // back into GameData for later games.
        if (GameData.SelectedSprite == -1)
        {
            GameData.SelectedSprite = Random.Range(0, AnimationManager.Instance.AnimationLists.Count);
        }
        currentIndex = GameData.SelectedSprite;

        for(int i=0;i< GameData.SummonersInGame; i++)
        {
            AddSummoner();
        }


    }

    public void AddSummoner(bool gameStarted = false)
    {

        GameObject summoner = Instantiate(SorcererPrefab);

        
        if (summoner != null)
        {
            Sorcerer script = summoner.GetComponent<Sorcerer>();

            // The counter is reset to 0 in Start, so only the first summoner spawned becomes the
            // player.
            if(GameData.SummonersRemaining == 0)
            {
                summoner.tag = "Player";
                script.playerType = PlayerType.Keyboard;
            }
            else
            {
                summoner.tag = "NotPlayer";
                script.playerType = PlayerType.AI;

                // The integer overload of Random.Range excludes the maximum, so AI summoners start
                // on whole coordinates from -20 to 19.
                summoner.transform.position = new Vector3(Random.Range(-20, 20),
                                                          Random.Range(-20, 20), 0);
            }


            SpriteAnimationController animationController = summoner.GetComponent<SpriteAnimationController>();
            animationController.Animations.Clear();

            // Sets are looked up by the key P plus a 1-based number. With four sets and selection
            // 2: the player gets P3, then the AI get P4, P1, P2, and index 2 is skipped so the
            // next is P4.
            animationController.Animations.AddRange(AnimationManager.Instance.AnimationLists[$"P{currentIndex + 1}"]);
            currentIndex++;
            currentIndex %= AnimationManager.Instance.AnimationLists.Count;

            if (currentIndex == GameData.SelectedSprite)
            {
                currentIndex++;
                currentIndex %= AnimationManager.Instance.AnimationLists.Count;
            }

            // Incremented after setup so the player check above sees the count before this
            // summoner.
            GameData.SummonersRemaining++;
            if (gameStarted)
            {
                
                // Matches the new summoner's strength to the upgrades already collected.
                for (int i = 0; i < GameData.UpgradesCollected; i++)
                {
                    script.GiveUpgrade();
                }
            }
        }
    }

    public void ReturnToMenu()
    {
        SceneManager.LoadScene("MenuScene");
    }
}
