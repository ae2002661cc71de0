/*
 * Groups string and int constants by kind so callers refer to tags, scene names, layers, input
 * axes and table values through one namespace instead of repeating literals.
 */
namespace TagManager
{
    /// <summary>
    /// Inside namespace TagManager, the simple name GameObject resolves to this class, not to
    /// UnityEngine.GameObject.
    /// </summary>
    public class GameObject
    {
        public const string Player = "Player";
        public const string NPC = "NPC";
        public const string UIManager = "UIManager";
    }

    public class SceneName
    {
        public const string A01_StartScene = "A01_StartScene";
        public const string A02_BattleScene01 = "A02_BattleScene01";
    }

    public class Layer
    {
        public const string Team01 = "Team01";
        public const string Team02 = "Team02";
        public const string Team03 = "Team03";
        public const string Team04 = "Team04";
        public const string FloorCollider = "FloorCollider";
    }

    public class Axis
    {
        public const string HorizontalPosition = "HorizontalPosition";
        public const string VerticalPosition = "VerticalPosition";

        public const string HorizontalRotation = "HorizontalRotation";
        public const string VerticalRotation = "VerticalRotation";
    }

    public class Unit
    {
        public const string StatRelate = "10000";
    }

    public class Excel
    {
        /// <summary>
        /// Nested as Excel.PR, so callers reach the constant as TagManager.Excel.PR.TableVersion.
        /// </summary>
        public class PR
        {
            public const int TableVersion = 12000001;
        }
    }

    public class ClassCode
    {
        public const int Warrior = 1;
    }
}
