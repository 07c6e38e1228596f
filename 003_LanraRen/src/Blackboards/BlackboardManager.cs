/*
 * Keeps four scoped blackboards in an array indexed by the integer value of BlackboardScope, plus
 * a per-id table of change listeners. Writes go to one scope and notify that id's listeners; reads
 * either scan every scope from index 0 upward or start at a given scope. Ephemeral values reach
 * the game scope only through OnProgressSaved, OnProgressLost resets ephemeral to the game
 * entries, and only the game scope goes into save data.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using LanraRen.Basics;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LanraRen.Blackboards
{
    public class BlackboardManager : ConfigurableSingleton<BlackboardManager, BlackboardManagerConfigs>
    {
        private Blackboard[] blackboards = new Blackboard[4];
        Dictionary<string, Action<object>> listeners;


        protected override Mode InstanceMode => Mode.PersistAcrossScenes;

        Blackboard sceneBlackboard => blackboards[0];
        Blackboard ephemeralBlackboard => blackboards[1];
        Blackboard gameBlackboard
        {
            get => blackboards[2];
            set => blackboards[2] = value;
        }
        Blackboard systemBlackboard => blackboards[3];

        protected override void OnAwake()
        {
            InitializeBlackboards();
            InitializeListeners();
            SceneManager.sceneLoaded += OnSceneLoad;
            SceneManager.sceneUnloaded += OnSceneUnload;
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoad;
            SceneManager.sceneUnloaded -= OnSceneUnload;
        }

        /// <summary>
        /// Drops unsaved ephemeral changes and reseeds ephemeral with every game entry.
        /// </summary>
        public void OnProgressLost()
        {
            ephemeralBlackboard.Clear();
            gameBlackboard.AddTo(ephemeralBlackboard);
        }

        /// <summary>
        /// Commits ephemeral into game, overwriting shared ids, then empties ephemeral; clearing
        /// first would commit nothing.
        /// </summary>
        public void OnProgressSaved()
        {
            ephemeralBlackboard.AddTo(gameBlackboard);
            ephemeralBlackboard.Clear();
        }

        public void AddListener(BlackboardVariable var, Action<object> callback)
        {
            AddListenerById(var.Id, callback);
        }
        
        public void AddListenerById(string id, Action<object> callback)
        {
            if (listeners.ContainsKey(id))
            {
                listeners[id] += callback;
            }
            else
            {
                listeners.Add(id, callback);
            }
        }

        public void RemoveListener(BlackboardVariable var, Action<object> callback)
        {
            RemoveListenerById(var.Id, callback);
        }
        
        public void RemoveListenerById(string id, Action<object> callback)
        {
            // An id never passed to AddListenerById throws KeyNotFoundException here.
            listeners[id] -= callback;
        }

        public void SetValue(string id, object value, BlackboardScope scope, bool disableCloning = false)
        {
            // The value is stored before listeners run, so a callback that reads the blackboard
            // sees the new value; listeners are keyed by id alone and fire for any scope.
            blackboards[(int)scope][id] = value;

            if (value != null && value.GetType().IsByRef)
            {
                Debug.LogWarning("You're saving a byref type in a blackboard, this means changes to the original will affect the blackboard. Consider making it ICloneable or a struct");
            }

            if (listeners.ContainsKey(id))
            {
                listeners[id]?.Invoke(value);
            }
        }

        public T GetValueOrCreateDefault<T>(string id, BlackboardScope scope, T defaultValue = default, bool getBiggerScopeOnly = true, bool disableCloning = false)
        {
            T value;
            
            // Only a missing key reaches the catch; a stored value of the wrong type still throws
            // InvalidCastException.
            try
            {
                if (getBiggerScopeOnly)
                {
                    value = GetValueOnThisScopeOrBigger<T>(id, scope);
                }
                else
                {
                    value = GetValue<T>(id);
                }
            }
            catch (KeyNotFoundException)
            {
                value = defaultValue;
                // Stored without telling listeners: a first read changes nothing they could see.
                blackboards[(int)scope][id] = value;
            }

            return value;
        }

        public T GetValue<T>(string id, BlackboardScope scope)
        {
            return (T)GetValue(id, scope);
        }

        public object GetValue(string id, BlackboardScope scope)
        {
            // Reads just that scope and returns the stored object without the long, double or
            // JObject conversion that the scanning reads apply.
            return blackboards[(int) scope][id];
        }

        public T GetValue<T>(string id)
        {
            // The narrowest scope wins: an id held in both scene (index 0) and game (index 2)
            // returns the scene value.
            for (var i = 0; i < blackboards.Length; i++)
            {
                var blackboard = blackboards[i];
                if (blackboard.ContainsKey(id))
                {
                    VerifyValue<T>(id, blackboard);
                    return (T)blackboard[id];
                }
            }
            
            throw new KeyNotFoundException();
        }

        public T GetValueOnThisScopeOrBigger<T>(string id, BlackboardScope startingScope)
        {
            // Only later indices are searched: starting at index 2 checks 2 and 3, never scene or
            // ephemeral.
            for (int i = (int) startingScope; i < blackboards.Length; i++)
            {
                var blackboard = blackboards[i];
                if (blackboard.ContainsKey(id))
                {
                    VerifyValue<T>(id, blackboard);
                    return (T)blackboard[id];
                }
            }
            
            throw new KeyNotFoundException();
        }

        /// <summary>
        /// Rewrites the stored value so later reads see the converted type: a long 5, as Json.NET
        /// yields for whole numbers, becomes int 5, because unboxing a boxed long straight to int
        /// throws; a double likewise becomes a float and a JObject becomes T.
        /// </summary>
        private static void VerifyValue<T>(string id, Blackboard b)
        {
            if (b[id] == null)
            {
                return;
            }
            
            if (b[id] is long)
            {
                b[id] = (int)(long)b[id];
            }

            if (b[id] is double)
            {
                b[id] = (float) (double) b[id];
            }

            if (b[id] is JObject jObject)
            {
                b[id] = jObject.ToObject<T>();
            }
        }

        private void InitializeBlackboards()
        {
            for (int i = 0; i < blackboards.Length; i++)
            {
                blackboards[i] = new Blackboard();
            }
        }

        private void InitializeListeners()
        {
            listeners = new Dictionary<string, Action<object>>();
        }

        private void OnSceneUnload(Scene arg0)
        {
            // Scene-scoped values last only until a scene unloads.
            sceneBlackboard.Clear();
        }

        private void OnSceneLoad(Scene arg0, LoadSceneMode arg1)
        {
        }

        public SaveData GetSaveData()
        {
            // This is the live game blackboard, not a copy, so game-scope writes made before
            // serialization end up in it too.
            return new SaveData()
            {
                gameBlackboard = this.gameBlackboard
            };
        }

        public void LoadSaveData(SaveData saveData)
        {
            this.gameBlackboard = saveData.gameBlackboard;
            VerifyScopes();
        }

        private void VerifyScopes()
        {
            // Variables the config declares for another scope are removed from the loaded game
            // board, so they are not restored from the save.
            foreach (var variable in config.verifyScopeOnLoad)
            {
                if (variable.scope != BlackboardScope.Game)
                {
                    gameBlackboard.Remove(variable.Id);
                }
            }
        }

        [Serializable]
        public class SaveData
        {
            public Blackboard gameBlackboard;
        }
    }
}
