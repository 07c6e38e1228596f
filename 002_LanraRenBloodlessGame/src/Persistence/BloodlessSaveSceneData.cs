using System;

namespace LanraRen.BloodlessGame.Persistence
{
    /// <summary>
    /// Where a loaded save resumes: the checkpoint's scene and the checkpoint id in it.
    /// </summary>
    [Serializable]
    public class BloodlessSaveSceneData
    {
        public string savedScene;
        public string savedCheckpoint;
    }
}
