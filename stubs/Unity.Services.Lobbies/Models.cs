// Stand-ins for the lobby service's models and the queries on them.
using System;
using System.Collections.Generic;

namespace Unity.Services.Lobbies.Models
{
    public class Lobby
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int MaxPlayers { get; set; }
        public bool IsPrivate { get; set; }
        public List<Player> Players { get; set; } = new List<Player>();
        public Dictionary<string, DataObject> Data { get; set; }
        public DateTime LastUpdated { get; set; }
        public int AvailableSlots => MaxPlayers - Players.Count;
    }

    public class Player
    {
        public string Id { get; set; }
        public Dictionary<string, PlayerDataObject> Data { get; set; }
    }

    public class DataObject
    {
        public enum VisibilityOptions
        {
            Member
        }

        public DataObject(VisibilityOptions visibility, string value)
        {
            Visibility = visibility;
            Value = value;
        }

        public VisibilityOptions Visibility { get; }
        public string Value { get; }
    }

    public class PlayerDataObject : DataObject
    {
        public PlayerDataObject(VisibilityOptions visibility, string value) : base(visibility, value)
        {
        }
    }

    public class QueryFilter
    {
        public enum FieldOptions
        {
            AvailableSlots
        }

        public enum OpOptions
        {
            GE
        }

        /// <summary>
        /// The operator argument is dropped in this stub, and filters always compare as at least,
        /// unlike the service, where the operator chooses the comparison.
        /// </summary>
        public QueryFilter(FieldOptions field, string value, OpOptions op)
        {
            Field = field;
            Value = value;
        }

        public FieldOptions Field { get; }
        public string Value { get; }
    }

    public class QueryOrder
    {
        public enum FieldOptions
        {
            AvailableSlots
        }

        public QueryOrder(bool asc, FieldOptions field)
        {
            Asc = asc;
            Field = field;
        }

        public bool Asc { get; }
        public FieldOptions Field { get; }
    }

    public class QueryResponse
    {
        public List<Lobby> Results { get; set; }
    }
}
