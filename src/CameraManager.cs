/*
 * Follows a target with smoothed motion and shows the end-of-game panels. A missing target counts
 * as the player's death, and after deathWaitTime seconds the lose panel appears with the upgrade
 * count. When only one summoner remains, the win panel appears after winWaitTime seconds while the
 * camera keeps following.
 */
using TMPro;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    [SerializeField] private GameObject followObject;
    [SerializeField] private float maxFollowDistance = 2f;
    [SerializeField] private float smoothTime = 2f;
    private Vector3 velocity = Vector3.zero;

    [SerializeField] private float deathTime = 0f;
    [SerializeField] private float deathWaitTime = 5f;

    [SerializeField] private float winTime = 0f;
    [SerializeField] private float winWaitTime = 5;

    [SerializeField] private GameObject losePanel;
    [SerializeField] private GameObject winPanel;

    [SerializeField] private TextMeshProUGUI loseTextUpgrades;
    [SerializeField] private TextMeshProUGUI winTextUpgrades;

    void Start()
    {
        // Falls back to the object tagged Player, which GameStarter assigns to the first summoner.
        if(followObject == null)
        {
            followObject = GameObject.FindGameObjectWithTag("Player");
        }
    }

    void Update()
    {
        // Once the target is destroyed the timer keeps running and the panel text is rewritten
        // every later frame; camera movement stops.
        if(followObject == null)
        {
            deathTime += Time.deltaTime;
            if(deathTime >= deathWaitTime)
            {
                losePanel.SetActive(true);
                loseTextUpgrades.text = $"Upgrades: {GameData.UpgradesCollected}";
            }
            return;
        }
            
        if(GameData.SummonersRemaining == 1)
        {
            winTime += Time.deltaTime;
            if(winTime >= winWaitTime)
            {
                winPanel.SetActive(true);
                winTextUpgrades.text = $"Upgrades: {GameData.UpgradesCollected}";
            }
        }

        Vector3 v = Vector3.SmoothDamp(transform.position, followObject.transform.position, ref velocity, smoothTime);
        // Z is forced to -10 so the camera stays in front of the sprites at z 0 and the floor at z
        // 1.
        v.z = -10;
        transform.position = v;
    }
}
