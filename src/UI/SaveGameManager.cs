/*
 * Scene-wide singleton with a GameSaveUpdate event. The raiser copies the delegate before the null
 * check and call.
 */
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using System;

namespace Assets.BelnoFen.Scripts.UI
{
	public class SaveGameManager : SceneSingleton<SaveGameManager>
	{
		public event System.Action GameSaveUpdate;

		public void OnGameSaveUpdate()
		{
			System.Action gameSaveUpdate = this.GameSaveUpdate;
			if (gameSaveUpdate != null)
			{
				gameSaveUpdate();
			}
		}
	}
}
