/*
 * Reference-counts activated effect graphs and applies each graph's effect nodes to the world and
 * to the current player. An EffectRunner keeps a count per EffectAsset. Activate and Deactivate
 * change that count and call the asset's OnActivated or OnDeactivated, which go through the base
 * node's connected EffectNode array to the apply and remove methods. When a scene starts with a
 * PlayerCharacter, the runner replays only the player half once per count, so a new player
 * instance gets the player-bound changes again. Nodes split their work between world-level calls
 * (economy, pickups, global parameters) and player-level calls (buffs, stats, flags, id triggers),
 * and TriggerBasedEffect applies its own connected nodes later, when a trigger fires.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame.Shops;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Xnode;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.Serialization;
using XNode;

namespace LanraRen.BloodlessGame.PlayerItems
{
    /// <summary>
    /// RequireNode keeps an EffectBaseNode in the graph; its output port lists the effect nodes
    /// this asset drives.
    /// </summary>
    [NodeGraph.RequireNode(typeof(EffectBaseNode)), CreateAssetMenu(menuName = "Bloodless/Content/Effect")]
    public class EffectAsset : NodeGraph
    {
        /// <summary>
        /// The nested Effect class is an empty serializable type used only as the port value type
        /// linking the base node and trigger nodes to effect nodes.
        /// </summary>
        public static class GraphConnection
        {
            [System.Serializable] public class Effect {}
        }
        
        private EffectBaseNode baseNode;
        
        /// <summary>
        /// Caches the base node. Every apply and remove method reads its TrinketEffects, so this
        /// has to run (it does from OnEnable) before the asset is activated.
        /// </summary>
        public void Init()
        {
            baseNode = this.SetupStartingNode<EffectBaseNode>();
        }

        private void OnEnable() => Init();
        private void OnValidate() { }

        #region Script Callbacks
        
        /// <summary>
        /// The world half always runs. The player half runs only if the current scene has a
        /// PlayerCharacter; otherwise it is applied later through OnPlayerInstanceRefresh when a
        /// scene with a player starts.
        /// </summary>
        public void OnActivated()
        {
            ApplyToWorld();

            PlayerCharacter player = MonoScene.Current?.GetSceneComponent<PlayerCharacter>();
            if (player != null)
                ApplyToPlayer(player);
        }

        /// <summary>
        /// Mirrors OnActivated: without a player in the current scene, only the world half is
        /// removed.
        /// </summary>
        public void OnDeactivated()
        {
            RemoveFromWorld();
            
            PlayerCharacter player = MonoScene.Current?.GetSceneComponent<PlayerCharacter>();
            if (player != null)
                RemoveFromPlayer(player);
        }
        
        /// Different than <see cref="ApplyToPlayer"/>, this event is called directly from the new <see cref="PlayerCharacter"/> instance.
        /// So, it doesn't need to check for it, beign useful when the player data was reseted (i.e. <see cref="PlayerSpawnDatum"/>. 
        public void OnPlayerInstanceRefresh(PlayerCharacter player)
        {
            ApplyToPlayer(player);
        }
        
        #endregion

        #region Logic
        
        /// <summary>
        /// Effects run in TrinketEffects order, which follows the base node's output connections.
        /// </summary>
        protected void ApplyToWorld()
        {
            foreach (var effect in baseNode.TrinketEffects)
                effect.ApplyToWorld();
        }

        protected void RemoveFromWorld()
        {
            foreach (var effect in baseNode.TrinketEffects)
                effect.RemoveFromWorld();
        }

        protected void ApplyToPlayer(PlayerCharacter player)
        {
            foreach (var effect in baseNode.TrinketEffects)
                effect.ApplyToPlayer(player);
        }

        protected void RemoveFromPlayer(PlayerCharacter player)
        {
            foreach (var effect in baseNode.TrinketEffects)
                effect.RemoveFromPlayer(player);
        }
        
        #endregion
    }
    
    [Node.NodeWidth(350)]
    public class EffectBaseNode : Node
    {
        [Output]
        [SerializeField] EffectAsset.GraphConnection.Effect effects;
        /// <summary>
        /// Rebuilt from the output connections in both Init and OnValidate, so editor edits to the
        /// graph are picked up.
        /// </summary>
        public EffectNode[] TrinketEffects { get; private set; }

        protected override void Init()
        {
            TrinketEffects = this.GetOutputsArray<EffectNode>(nameof(effects));
        }
        
        private void OnValidate()
        {
            TrinketEffects = this.GetOutputsArray<EffectNode>(nameof(effects));
        }
    }

    public abstract class EffectNode : Node
    {
        /// <summary>
        /// FormerlySerializedAs keeps connections saved under the old field name "effects".
        /// </summary>
        [Input]
        [FormerlySerializedAs("effects")] public EffectAsset.GraphConnection.Effect parent;

        public abstract void ApplyToWorld();
        public abstract void RemoveFromWorld();
        public abstract void ApplyToPlayer(PlayerCharacter player);
        public abstract void RemoveFromPlayer(PlayerCharacter player);
    }

    /// <summary>
    /// Activating the same asset twice applies it twice and takes two deactivations to undo.
    /// </summary>
    public class EffectRunner
    {
        /// <summary>
        /// Only assets whose count is above zero are yielded. Keys that Deactivate brings down to
        /// zero stay in the dictionary.
        /// </summary>
        public IEnumerable<EffectAsset> ActiveEffects => effects. Where(kvp => kvp.Value > 0).Select(kvp => kvp.Key);

        
        
        private Dictionary<EffectAsset, int> effects = new();
        
        /// <summary>
        /// MonoSceneManager.Instance has to exist when the runner is constructed, because the
        /// subscription dereferences it.
        /// </summary>
        public EffectRunner()
        {
            effects = new();
            MonoSceneManager.Instance.SceneStarted += OnSceneStarted;
        }
        
        private void OnSceneStarted(MonoScene scene)
        {
            // Scenes without a PlayerCharacter have nothing to refresh.
            var player = scene.GetSceneComponent<PlayerCharacter>();
            if (player == null)
                return;
            
            // The player half is replayed once per count. For example, an asset activated twice
            // gets ApplyToPlayer twice on the new player. The world half is not replayed.
            foreach (var (effect, count) in effects)
            {
                for (int i = 0; i < count; i++)
                {
                    effect.OnPlayerInstanceRefresh(player);
                }
            }
        }

        public bool IsActive(EffectAsset effect) => this.effects.ContainsKey(effect) && this.effects[effect] > 0;
        
        /// <summary>
        /// TryAdd seeds a count of 0, so a first activation yields 1. The asset's hooks run on
        /// every call, not only the first.
        /// </summary>
        public void Activate(EffectAsset effect)
        {
            effects.TryAdd(effect, 0);
            
            effects[effect]++;
            effect.OnActivated();
        }

        /// <summary>
        /// The asset must have been activated before, because the dictionary indexer throws for an
        /// unknown key.
        /// </summary>
        public void Deactivate(EffectAsset effect)
        {
            effects[effect]--;
            effect.OnDeactivated();
        }

        /// <summary>
        /// Each asset gets one OnDeactivated call per count. Counts of zero or below produce no
        /// calls before the dictionary is cleared.
        /// </summary>
        public void Reset()
        {
            foreach (var (effect, count) in effects)
            {
                for (int i = 0; i < count; i++)
                    effect.OnDeactivated();
            }
            
            effects.Clear();
        }
    }
    
    #region Nodes
    
    /// <summary>
    /// Works on the player only, so the buff is re-added to each new player instance on scene
    /// start.
    /// </summary>
    public class AddBuffEffect : EffectNode
    {
        public LanraRen.Common.Utils.BuffAsset buff;

        public override void ApplyToWorld() { }
        public override void RemoveFromWorld() { }

        public override void ApplyToPlayer(PlayerCharacter player) => player.impl.Body.buffs.AddBuff(buff);
        public override void RemoveFromPlayer(PlayerCharacter player) => player.impl.Body.buffs.RemoveBuff(buff);
    }
    
    /// <summary>
    /// The gain happens once per activation, and removal does nothing, so the currency is kept
    /// after deactivation.
    /// </summary>
    public class GiveCurrencyEffect : EffectNode
    {
        public ShopCurrency currency;
        public int amount = 50;

        public override void ApplyToWorld()
        {
            BloodlessEconomy.Instance.walletTable[currency].Gain(amount);
        }
        
        public override void RemoveFromWorld() { }

        public override void ApplyToPlayer(PlayerCharacter player) { }
        public override void RemoveFromPlayer(PlayerCharacter player) { }
    }
    
    /// <summary>
    /// The pickup happens once per activation, and removal does nothing, so the items stay after
    /// deactivation.
    /// </summary>
    public class GiveItemEffect : EffectNode
    {
        public InventoryItemBase item;
        public int amount = 1;

        public override void ApplyToWorld()
        {
            BloodlessUtils.Pickup(item, amount);
        }
        
        public override void RemoveFromWorld() { }

        public override void ApplyToPlayer(PlayerCharacter player) { }
        public override void RemoveFromPlayer(PlayerCharacter player) { }
    }
    
    /// <summary>
    /// The node passes itself as the modifier source, so RemoveModifier with the same id and source
    /// removes exactly this node's modifier.
    /// </summary>
    [Node.NodeWidth(300)]
    public class ModifyGlobalStat : EffectNode
    {
        public string id;
        public LanraRen.Common.Utils.StatModifier modifier;
        
        public override void ApplyToWorld()
        {
            BloodlessGlobalGameParameters.Instance.AddModifier(id, this, modifier);
        }

        public override void RemoveFromWorld()
        {
            BloodlessGlobalGameParameters.Instance.RemoveModifier(id, this);
        }
        
        public override void ApplyToPlayer(PlayerCharacter player) { }
        public override void RemoveFromPlayer(PlayerCharacter player) { }
    }
    
    /// <summary>
    /// Base stats are refreshed only after adding the modifier, and only when refreshBaseStats is
    /// set; removal never refreshes them.
    /// </summary>
    public class ModifyStat : EffectNode
    {
        public string id;
        public LanraRen.Common.Utils.StatModifier modifier;
        public bool refreshBaseStats;

        public override void ApplyToWorld() { }
        public override void RemoveFromWorld() { }
        
        public override void ApplyToPlayer(PlayerCharacter player)
        {
            player.impl.Body.stats.AddModifier(id, this, modifier);
            if (refreshBaseStats)
                player.impl.RefreshBaseStats();
        }
        
        public override void RemoveFromPlayer(PlayerCharacter player)
        {
            player.impl.Body.stats.RemoveModifier(id, this);
        }
    }
    
    /// <summary>
    /// Raise and Lower are paired on apply and remove. With forceValueInstead, the flag is set
    /// straight to true or false instead.
    /// </summary>
    public class RaiseFlagVar : EffectNode
    {
        public FlagVariable var;
        public bool forceValueInstead;
        
        public override void ApplyToWorld() { }
        public override void RemoveFromWorld() { }
        
        public override void ApplyToPlayer(PlayerCharacter player)
        {
            if (forceValueInstead)
                var.ForceValueTo(true);
            else
                var.Raise();
        }
        
        public override void RemoveFromPlayer(PlayerCharacter player)
        {
            if (forceValueInstead)
                var.ForceValueTo(false);
            else
                var.Lower();
        }
    }

    /// <summary>
    /// While applied, each firing of activeTrigger on the player instantiates spawnedObject at the
    /// named body pivot.
    /// </summary>
    public class SpawnOnTrigger : EffectNode
    {
        [FormerlySerializedAs("follow")] public bool followPlayer;
        public string activeTrigger;
        public string spawnPivotKey;
        public GameObject spawnedObject;

        private PlayerCharacter player;
        
        protected override void Init() { }

        public override void ApplyToWorld() { }
        public override void RemoveFromWorld() { }
        
        public override void ApplyToPlayer(PlayerCharacter player)
        {
            // The player is stored because OnTriggerFired gets no arguments and needs the player's
            // body to find the pivot.
            this.player = player;
            if (this.player)
                player.body.idTrigger.Register(activeTrigger, OnTriggerFired);
        }
        
        public override void RemoveFromPlayer(PlayerCharacter player)
        {
            player.body.idTrigger.Remove(activeTrigger, OnTriggerFired);

            player = null;
        }

        /// <summary>
        /// The spawned object takes the pivot's position once. With followPlayer, a FollowTransform
        /// keeps it on the pivot afterwards.
        /// </summary>
        private void OnTriggerFired()
        {
            Transform pivot = player.body.GetPivot(spawnPivotKey);
            GameObject spawned = GameObject.Instantiate(spawnedObject);

            spawned.transform.position = pivot.transform.position;

            if (followPlayer)
            {
                LanraRen.Common.Utils.FollowTransform follow = spawned.AddComponent<LanraRen.Common.Utils.FollowTransform>();
                follow.target = pivot;
            }
        }
    }

    /// <summary>
    /// Applies its result effects when activeTrigger fires. They are removed after every
    /// cancelSequenceTriggers id has fired in order and then cancelTrigger fires, or when the
    /// effect is removed from the player.
    /// </summary>
    public class TriggerBasedEffect : EffectNode
    {
        [Output]
        public EffectAsset.GraphConnection.Effect result;
        
        public string activeTrigger;
        public string[] cancelSequenceTriggers;
        public string cancelTrigger;

        [System.NonSerialized] private PlayerCharacter player;
        /// <summary>
        /// A value of -1 means inactive. From 0 up to cancelSequenceTriggers.Length it counts the
        /// sequence ids seen so far. For example, with {"a","b"}: activeTrigger sets 0, "a" gives
        /// 1, "b" gives 2 (complete), then cancelTrigger removes the results. With an empty array,
        /// activation already reaches Length, so cancelTrigger alone ends it.
        /// </summary>
        [System.NonSerialized] private int sequenceIndex;
        
        private bool isActive => sequenceIndex > -1;
        /// <summary>
        /// Returns null while inactive or once the sequence is complete, so later sequence firings
        /// do not advance the index.
        /// </summary>
        private string nextSequenceTrigger
        {
            get
            {
                if (!isActive)
                    return null;
                
                if (sequenceIndex == cancelSequenceTriggers.Length)
                    return null;

                return cancelSequenceTriggers[sequenceIndex];
            }
        }
        
        protected override void Init()
        {
            player = null;
            sequenceIndex = -1;
        }

        public override void ApplyToWorld() { }
        public override void RemoveFromWorld() { }
        
        /// <summary>
        /// The index is reset so a new player instance starts inactive. Distinct registers
        /// OnSequenceTrigger once per distinct id.
        /// </summary>
        public override void ApplyToPlayer(PlayerCharacter player)
        {
            this.player = player;
            this.sequenceIndex = -1;
            
            player.body.idTrigger.Register(activeTrigger, OnActivateTrigger);
            foreach (var id in cancelSequenceTriggers.Distinct())
            {
                player.body.idTrigger.Register(id, OnSequenceTrigger);
            }

            player.body.idTrigger.Register(cancelTrigger, OnDeactivateTrigger);
        }

        public override void RemoveFromPlayer(PlayerCharacter player)
        {
            // Active results are removed first, whether or not the cancel sequence is complete.
            if (isActive)
                sequenceIndex = cancelSequenceTriggers.Length;
            // When active, the index forced to Length lets this call pass its guard and remove the
            // results. When inactive it returns at once.
            OnDeactivateTrigger();
            
            player.body.idTrigger.Remove(activeTrigger, OnActivateTrigger);
            foreach (var id in cancelSequenceTriggers.Distinct())
            {
                player.body.idTrigger.Remove(id, OnSequenceTrigger);
            }
            
            player.body.idTrigger.Remove(cancelTrigger, OnDeactivateTrigger);

            player = null;
        }

        /// <summary>
        /// Repeated activeTrigger firings while active are ignored, so the results are never
        /// applied twice. Outputs are read from the current connections each time.
        /// </summary>
        private void OnActivateTrigger()
        {
            if (isActive)
                return;
            
            sequenceIndex = 0;
            foreach (var effect in this.GetOutputsEnumerable<EffectNode>(nameof(result)))
            {
                effect.ApplyToWorld();
                effect.ApplyToPlayer(player);
            }
        }

        /// <summary>
        /// Only the next expected id advances the index. An out-of-order id, such as "b" before
        /// "a", is ignored.
        /// </summary>
        private void OnSequenceTrigger(string id)
        {
            if (id == nextSequenceTrigger)
                sequenceIndex++;
        }

        /// <summary>
        /// Removal is ignored until the whole sequence has been seen. Results are undone player
        /// half first, then world half, the reverse of apply order.
        /// </summary>
        private void OnDeactivateTrigger()
        {
            if (!isActive || sequenceIndex != cancelSequenceTriggers.Length)
                return;
            
            sequenceIndex = -1;
            foreach (var effect in this.GetOutputsEnumerable<EffectNode>(nameof(result)))
            {
                effect.RemoveFromPlayer(player);
                effect.RemoveFromWorld();
            }
        }
    }
    #endregion
}
