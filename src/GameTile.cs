using UnityEngine;

[System.Serializable]
    public class GameTile
    {
        /// <summary>
        /// Declared as int, so DebugNever keeps the value 100 apart from the others.
        /// </summary>
        public enum TileType : int 
        {
            Default,        // Always type
            AlwaysFirst,    // Always first type
            NeverZero,      // Always not first type
            Transition,     // Transitions (highway road)
            TutorialIntro,
            DebugNever = 100,
        };
        public TileLoop tile;
        public TileType tileType;
    }
