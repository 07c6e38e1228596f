/*
 * Chooses one active palette from all outstanding requests and passes each change to a
 * PaletteTransitioner that updates the shaders every frame. Requests start with the config's
 * default palette. Each added request is stamped with a rising counter, and CheckPalettes picks
 * the highest priority, breaking ties by the latest stamp. While the lock flag is up, requests are
 * still recorded, but the choice is only made again when the flag changes.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LanraRen.Basics;
using LanraRen.Basics.Utils;
using LanraRen.Blackboards;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.Common.Rendering {
public class PaletteSystem : ConfigurableSingleton<PaletteSystem, PaletteConfigs> {

    PaletteTransitioner paletteTransitioner;
    Dictionary<PalettePreset, int> timeStamps;
    bool firstTransition = false;

    private TrackedVariable<PalettePreset> activePalette;
    private bool instantTransition = false;
    private int currentTimeStamp = 0;
    private List<PalettePreset> requestedPalettes = new();

    public PalettePreset ActivePalette { get => activePalette.Value; }
    public FlagVariable LockFlag { get => config.lockPaletteFlag; }
    protected override Mode InstanceMode => Mode.Singleton;

    public event System.Action<PalettePreset, PalettePreset> PaletteChanged;

    BlackboardManager blackboardManager;

    protected override void OnAwake() {

        blackboardManager = MonoSingleton<BlackboardManager>.Instance;

        requestedPalettes.Add(config.defaultPalette.palette);

        activePalette = new TrackedVariable<PalettePreset>(
            config.defaultPalette.palette,
            OnActivePaletteChange
        );
        paletteTransitioner = new PaletteTransitioner(config.transitioner, activePalette.Value);

        timeStamps = new Dictionary<PalettePreset, int>();

        // OnActivePaletteChange is called directly with a null previous palette, which counts as a
        // transition in. The instantTransition flag makes the default palette apply at once.
        instantTransition = true;
        OnActivePaletteChange(null, config.defaultPalette.palette);
        instantTransition = false;

        // firstTransition keeps the next change instant whatever the caller asks. Only
        // AddPaletteRequest clears it, after its first call.
        firstTransition = true;

        blackboardManager.AddListener(config.lockPaletteFlag, OnPaletteLockChanged);
    }

    void OnDestroy() {
        if (blackboardManager != null) {
            blackboardManager.RemoveListener(config.lockPaletteFlag, OnPaletteLockChanged);
        }
    }

    void OnPaletteLockChanged(object obj) {
        CheckPalettes();
    }

    void Update() {
        paletteTransitioner.Update();
    }

    public void AddPaletteRequest(PalettePreset palette, bool instant) {
        requestedPalettes.Add(palette);
        timeStamps[palette] = currentTimeStamp++;
        instantTransition = instant;
        CheckPalettes();
        firstTransition = false;
        instantTransition = false;
    }

    public void RemovePaletteRequest(PalettePreset palette, bool instant = false) {
        instantTransition = instant;
        // List.Remove drops one matching entry, so a palette requested twice stays in the list
        // until it has been removed twice. Its timestamp is kept.
        requestedPalettes.Remove(palette);
        CheckPalettes();
        instantTransition = false;
    }

    void CheckPalettes() {
        if (config.lockPaletteFlag.IsUp)
            return;


        var max = requestedPalettes.GetItemWithMaxOrDefault(p => p.priority ).priority;

        activePalette.Value = requestedPalettes
            .Where(p => p.priority == max )
            .GetItemWithMaxOrDefault(p => GetTimestamp(p));
    }

    private int GetTimestamp(PalettePreset p) {
        int timestamp = 0;
        timeStamps.TryGetValue(p, out timestamp);
        return timestamp;
    }

    void OnActivePaletteChange(PalettePreset previousValue, PalettePreset newValue) {
        var debugColor = ColorUtility.ToHtmlStringRGB(newValue.colors.shades[1])  ;
        Debug.Log("<color=" + debugColor +">Changing palette</color>");
        // A new palette that ranks higher than the old one uses its own inTransition; otherwise
        // the outgoing palette's outTransition is used. Example: going from a priority 5 palette
        // back to a priority 0 default uses the priority 5 palette's outTransition.
        bool isIn = previousValue == null || IsHigherPrio(newValue, previousValue);
        paletteTransitioner.TransitionToPalette(newValue, isIn,  instantTransition || firstTransition);



        PaletteChanged?.Invoke(previousValue, newValue);
    }

    private bool IsHigherPrio(PalettePreset p1, PalettePreset p2) {
        if (p1.priority != p2.priority) {
            return p1.priority > p2.priority;
        } else {
            return GetTimestamp(p1) > GetTimestamp(p2);
        }

    }
}
}
