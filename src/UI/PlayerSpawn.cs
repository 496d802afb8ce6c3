/*
 * Sets up the player at a spawn point when a level loads. Awake attaches a WeaponManager, creates
 * the player as a child of this object, publishes it in GameSessionModel and, outside the main
 * menu, spawns the GUI. Start runs after Awake. It uses up the one-shot values that an earlier
 * scene left in GameSessionModel: a weapon to collect, a mount to ride and shop-return data. Each
 * value is cleared once applied.
 */
using Assets.BelnoFen.GameEngine.Common.Helpers;
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using Assets.BelnoFen.Scripts.Controllers.Movements;
using Assets.BelnoFen.Scripts.Enums;
using Assets.BelnoFen.Scripts.Interfaces;
using Assets.BelnoFen.Scripts.Models.Player;
using Assets.BelnoFen.Scripts.SceneManagers;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.BelnoFen.Scripts.UI
{
	public class PlayerSpawn : MonoBehaviour
	{
		private PlayerModel playerModel;

		[SerializeField]
		public BaseWeaponModel DefaultWeapon;

		public PlayerGUIController GUIManagerPrefab;

		public MusicId LevelMusic;

		public PlayerModel PlayerPrefab;

		private void Awake()
		{
			WeaponManager manager = gameObject.AddComponent<WeaponManager>();
			manager.Init(this.DefaultWeapon);

			GameSessionModel.ExitTriggered = false;

			if (!this.PlayerPrefab)
			{
				Debug.Log("Player not assigned!");
				Debug.Break();
			}

			this.playerModel = Instantiate(this.PlayerPrefab);
			// With zero local position and identity rotation, the player sits exactly on this
			// spawn object, so TryComebackFromShop moves the player by moving this parent.
			this.playerModel.transform.parent = base.gameObject.transform;
			this.playerModel.transform.localPosition = Vector3.zero;
			this.playerModel.transform.localRotation = Quaternion.identity;
			this.playerModel.gameObject.layer = 8;

			GameSessionModel.PlayerModel = playerModel;
			GameSessionModel.MountModel = null;

			// The main menu gets a player that is not starving and gets no GUI.
			if (Global.IsMainMenu)
			{
				this.playerModel.IsStarving = false;
				return;
			}

			if (!this.GUIManagerPrefab)
			{
				Debug.LogError("GUIManagerNotAssigned!");
				Debug.Break();
			}

			Instantiate(this.GUIManagerPrefab);
		}

		private void Start()
		{
			Assets.BelnoFen.Scripts.Audio.DinocideMusicManager.Instance.PlayMusicById(this.LevelMusic, true);

			if (GameSessionModel.SpawnWeapon != null)
			{
				SceneSingleton<WeaponManager>.Instance.CollectWeapon(GameSessionModel.SpawnWeapon, false);
				GameSessionModel.SpawnWeapon = null;
			}

			if (GameSessionModel.SpawnMount != null)
			{
				SetCampMount();
				GameSessionModel.SpawnMount = null;
			}

			TryComebackFromShop();
		}

		private void SetCampMount()
		{
			playerModel.gameObject.SetActive(false);

			// The mount takes the hidden player's place at the same position and is parented here.
			// It copies the player's layer and sorting layer so it draws where the player would,
			// and the camera then follows the mount.
			GameObject mount = Instantiate(GameSessionModel.SpawnMount, playerModel.gameObject.transform.position, Quaternion.identity);

			mount.transform.SetParent(this.transform);
			mount.layer = playerModel.gameObject.layer;
			mount.GetComponent<Renderer>().sortingLayerName = playerModel.gameObject.GetComponent<Renderer>().sortingLayerName;


			UnityEngine.Camera.main.GetComponent<CameraMovementController>().Target = mount.transform;

			GameSessionModel.PlayerModel.IsRidingMount = true;
			SceneSingleton<WeaponManager>.Instance.SetMountWeapon();

		}

		private static void TryComebackFromShop()
		{
			var comeBackData = GameSessionModel.ComeBackFromShopData;
			if (comeBackData == null)
			{
				return;
			}

			PlayerModel model = GameSessionModel.MountModel ?? GameSessionModel.PlayerModel;
			// In the Shop scene only health and energy are restored and the data is kept. In any
			// other scene the spawn object also moves to the saved position and the data is
			// cleared.
			bool restoreOnly = Application.loadedLevelName == "Shop";

			if (!restoreOnly)
			{
				model.transform.parent.position = comeBackData.Position;
				Global.Logger.Write("Transferring player to pre-shop position: " + comeBackData.Position);
				GameSessionModel.ComeBackFromShopData = null;
			}

			model.DataObject.Health = comeBackData.DataObjectToRestore.Health;
			model.DataObject.Energy = comeBackData.DataObjectToRestore.Energy;
		}
	}
}
