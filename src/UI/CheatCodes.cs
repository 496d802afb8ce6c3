using System.Collections.Generic;
using Assets.BelnoFen.GameEngine.Common.Unity.Audio;
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using Assets.BelnoFen.Scripts.Enums;
using Assets.BelnoFen.Scripts.Enums.Sounds;
using Assets.BelnoFen.Scripts.Input;
using Assets.BelnoFen.Scripts.Interfaces;
using Assets.BelnoFen.Scripts.Models.Player;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.UI
{
	/// <summary>
	/// Scene-wide singleton that records direction codes typed while paused and grants the matching
	/// reward; nothing is granted while a speedrun session is active.
	/// </summary>
	public class CheatCodes : SceneSingleton<CheatCodes>
	{
		/// <summary>
		/// Indexed by the integer value of CheatsWeaponsList, so the array order must follow that
		/// enum.
		/// </summary>
		public BaseWeaponModel[] Weapons;
		/// <summary>
		/// Indexed by the integer value of CheatsMountsList, so the prefab order must follow that
		/// enum.
		/// </summary>
		public GameObject[] EggsObjects;
		List<GameKey> cheatCodeStructure;
		private string cheatCode = string.Empty;

		private void Update()
		{
			RecordCheatCodeString();
		}

		/// <summary>
		/// Method to record the cheat code via player additional inputs.
		/// This record is activated by the key designed on the GameInput as AbilityA and additional inputs
		/// designed as Up, Down, Right and Left. At the moment this key is released the recording will end
		/// and the validation of the code will be done.
		/// 
		/// Useful Functions:
		/// PauseManager.GameIsPaused -> To check the game is pause.
		/// GameInput.IsGameKeyHold -> Triggered if the key you're watching is holded.
		/// GameInput.IsGameKeyDown -> Triggered once when the key you're watching is down.
		/// GameInput.IsGameKeyUp   -> Triggered once when the key you're watching is up.
		/// </summary>
		private void RecordCheatCodeString()
		{
			// Directions are only recorded while the game is paused and Ability_A is held; each
			// key press appends one letter, so pressing two directions in the same frame appends
			// them in U, D, R, L order.
			if (PauseManager.GameIsPaused && GameInput.IsGameKeyHold(GameKey.Ability_A))
			{
				if (GameInput.IsGameKeyDown(GameKey.Up))
				{
					cheatCode += "U";
				}

				if (GameInput.IsGameKeyDown(GameKey.Down))
				{
					cheatCode += "D";
				}

				if (GameInput.IsGameKeyDown(GameKey.Right))
				{
					cheatCode += "R";
				}

				if (GameInput.IsGameKeyDown(GameKey.Left))
				{
					cheatCode += "L";
				}
			}

			// Releasing Ability_A ends the recording. Validation runs even when nothing was typed,
			// which is why the empty string is handled below.
			if (PauseManager.GameIsPaused && GameInput.IsGameKeyUp(GameKey.Ability_A))
			{
				ValidateCode();
			}
		}

		/// <summary>
		/// Recorded cheatCode is validated against several structures. If a result is found, it will provide the desired feedback.
		/// At the end of the method, the code recorded cheatCode will be cleared.
		/// </summary>
		private void ValidateCode()
		{
			// Speedruns refuse every code. The failure sound plays only when something was typed,
			// and the buffer is always cleared so input cannot carry over into the next attempt.
			if (GameSessionModel.SpeedrunSession != null)
			{
				if (!cheatCode.Equals(string.Empty))
				{
					AudioSystem.PlaySound(SoundAction.a_cheat_failed);
				}

				cheatCode = string.Empty;
				return;
			}

			// matching of code
			switch (cheatCode)
			{
				case "ULDRLLL": // Rock
					AddWeapon(CheatsWeaponsList.Rock);
					break;
				case "ULDRUUR": // Axe
					AddWeapon(CheatsWeaponsList.Axe);
					break;
				case "ULDRRRD": // Arrows
					AddWeapon(CheatsWeaponsList.Arrows);
					break;
				case "ULDRLRU": // Boomerang
					AddWeapon(CheatsWeaponsList.Boomerang);
					break;
				case "LRDDLRR": //Chicken
					AddMount(CheatsMountsList.Red);
					break;
				case "LRDDRDR": // Dino2
					AddMount(CheatsMountsList.Yellow);
					break;
				case "LRDDRLD": //Duck
					AddMount(CheatsMountsList.Green);
					break;
				case "LRDDULU": //Goat
					AddMount(CheatsMountsList.Purple);
					break;
				case "LRDDUDD": //Squirrel
					AddMount(CheatsMountsList.Blue);
					break;
				case "LRDDLDDRUU": // Mech
					AddMount(CheatsMountsList.Mech);
					break;
				case "DDUULRLR": // Restore Life
					RestoreLife(100);
					break;
				case "DDUULRUU": // Finish Level
					FinishLevel();
					break;
				case "DDUUDRRD": // Restore Gems
					AddGems(100);
					break;
				// An unknown code plays a different failure sound than the speedrun refusal.
				// Returning early skips the success sound, so the buffer must be cleared here too.
				default:
					if (!cheatCode.Equals(string.Empty))
					{
						AudioSystem.PlaySound(SoundAction.a_action_failed);
					}

					cheatCode = string.Empty;
					return;
			}

			// Reached only after a matching case, so the success sound never plays for an unknown
			// or empty code.
			AudioSystem.PlaySound(SoundAction.d_gem_pickup_03);

			cheatCode = string.Empty;
		}

		/// <summary>
		/// Add a single weapon to the player via cheat code.
		/// If the player is using a mount this method will use the weapon model of the mount instead.
		/// </summary>
		/// <param name="weapon">Index of the weapon prefab in Weapons</param>
		private void AddWeapon(CheatsWeaponsList weapon)
		{
			// While mounted, the reward goes to the mount model instead of the rider.
			PlayerModel playerModel = GameSessionModel.MountModel == null
				? GameSessionModel.PlayerModel
				: GameSessionModel.MountModel;

			GameObject weaponPrefab = Weapons[(int)weapon].gameObject;
			// The copy is created at (-100, -100), away from the play area, and then handed to
			// CollectWeapon.
			GameObject weaponObject = Instantiate(weaponPrefab, new Vector3(-100.0f, -100.0f), Quaternion.identity);

			if (!weaponObject)
			{
				return;
			}

			BaseWeaponModel weaponModel = weaponObject.GetComponent<BaseWeaponModel>();

			if (weaponModel == null)
			{
				return;
			}

			playerModel.CollectWeapon(weaponModel);
		}

		/// <summary>
		/// Add a specific mount to the player via cheat code.
		/// It's neccesary to have a EggsObjects prefab list attached to the CheatCodes class.
		/// Check the mount name as prefab and get index from CheatsMountsList
		/// </summary>
		/// <param name="mount">Index of the mount in prefab</param>
		private void AddMount(CheatsMountsList mount)
		{
			PlayerModel playerModel = GameSessionModel.MountModel == null
				? GameSessionModel.PlayerModel
				: GameSessionModel.MountModel;

			Vector3 position = playerModel.transform.position;

			// The egg prefab is spawned at the player's or mount's current position, so this
			// depends on the mount check above.
			Instantiate(EggsObjects[(int)mount], position, Quaternion.identity);
		}

		/// <summary>
		/// Add life restoring to the player via cheat code.
		/// </summary>
		/// <param name="amount">The amount the player will be healed by</param>
		private void RestoreLife(int amount)
		{
			PlayerModel playerModel = GameSessionModel.MountModel == null
				? GameSessionModel.PlayerModel
				: GameSessionModel.MountModel;

			playerModel.AbstractBaseCharacterModel.RestoreHealth(amount);
		}

		/// <summary>
		/// Add gems to the player via cheat code.
		/// </summary>
		/// <param name="amount">The amount of gems the player will collect</param>
		private void AddGems(int amount)
		{
			PlayerModel playerModel = GameSessionModel.MountModel == null
				? GameSessionModel.PlayerModel
				: GameSessionModel.MountModel;

			playerModel.CollectGem(amount);
		}

		/// <summary>
		/// Finish the level via cheat code.
		/// </summary>
		private void FinishLevel()
		{
			GameSessionModel.FinishLevel();
		}
	}
}
