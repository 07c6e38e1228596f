using LanraRen.Basics;
using LanraRen.GameStructure;

namespace LanraRen.BloodlessGame.Arena
{
	public static class ArenaUtils
	{
		/// <summary>
		/// Makes the fight the active one, then fades out and loads its scene, where the
		/// ArenaEncountersRunner runs it.
		/// </summary>
		public static void GoToArenaScene(IArenaFight fight)
		{
			MonoSingleton<BloodlessGameStateManager>.Instance.ArenaProgress.OnArenaFightStarted(fight);
			BloodlessUtils.DoDefaultFadeoutTransition(() =>
			{
				MonoSingleton<MonoSceneManager>.Instance.SkipToScene(fight.Asset.targetScene);
			});
		}
	}
}
