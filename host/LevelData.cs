// Each level's own LevelBase data (credits, guns and abilities available, waves), built as the
// prefab assets that the campaign map and the level scenes share.
using System.Collections.Generic;
using UnityEngine;
using static Host.Build;

namespace Host
{
    class LevelData
    {
        public SceneName Scene;
        public int Credits;
        public int Index;

        public static readonly List<LevelData> All = Create();

        static List<LevelData> Create()
        {
            var all = new List<LevelData>();
            for (int i = 1; i <= 17; i++)
                all.Add(new LevelData { Scene = SceneName.Level_A01 + (i - 1), Credits = 100 + 40 * (i - 1), Index = i });
            all.Add(new LevelData { Scene = SceneName.Survival, Credits = 300, Index = 18 });
            return all;
        }

        /// <summary>A gun becomes available on the level that introduces it, an ability likewise.</summary>
        static readonly int[] GunFrom = { 1, 3, 10, 14, 11, 17 };
        static readonly int[] AbilityFrom = { 1, 2, 3, 4 };

        public LevelBase CreateBase(Prefabs prefabs)
        {
            var level = Add<LevelBase>("LevelBase_" + Scene);
            Set(level, "guid", "level-" + Scene);
            level.Title = Scene == SceneName.Survival ? "Survival" : "Level " + Index;
            level.SceneName = Scene;
            level.Type = Scene == SceneName.Survival ? LevelType.Survival : LevelType.Campaign;
            level.Credits = Credits;
            int guns = 0, abilities = 0;
            for (int g = 0; g < GunFrom.Length; g++)
                if (GunFrom[g] <= Index)
                    guns |= 1 << g;
            for (int a = 0; a < AbilityFrom.Length; a++)
                if (AbilityFrom[a] <= Index)
                    abilities |= 1 << a;
            level.AvailableGuns = (GunName)guns;
            level.AvailableAbilities = (AbilityName)abilities;
            level.Amount = new AbilitiesAmount();
            LevelBalanceInfo balance = level.BalanceInfo;
            balance.ArgelliumMines.Add(new LevelArgelliumMineInfo { ArgelliumMine = ArgelliumMineName.ArgelliumMine_01, Count = 16 });
            balance.GroundTargets.Add(new LevelGroundTargetInfo { ArgelliumMine = ArgelliumMineName.ArgelliumMine_01 });
            int waves = 3 + Index / 4;
            for (int w = 0; w < waves; w++)
            {
                bool air = Index >= 5 && w % 2 == 1;
                balance.CreepWaves.Add(new LevelCreepWaveInfo
                {
                    Creep = air ? prefabs.Fly : prefabs.Chinch,
                    Count = 3 + w / 2,
                    Time = w == 0 ? 3f : 12f,
                    Delay = 2.5f,
                });
            }
            if (Index >= 5)
                balance.AirTargets.Add(new LevelAirTargetInfo { ArgelliumMine = ArgelliumMineName.ArgelliumMine_01 });
            return level;
        }
    }
}
