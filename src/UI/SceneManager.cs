/*
 * Switches scenes behind a fade. LoadScene blocks input, fades the overlay to black and then loads
 * the level. OnLevelWasLoaded unblocks input, unpauses and fades back out. The fade lives on one
 * GameObject that is kept across loads, so the opaque overlay survives the switch. isSceneChanging
 * drops new requests until the loaded scene is reached, and IsFadeOut stays true while the overlay
 * clears.
 */
using System;
using Assets.BelnoFen.GameEngine.Common;
using Assets.BelnoFen.GameEngine.Common.Logging;
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using Assets.BelnoFen.Scripts.Audio;
using Assets.BelnoFen.Scripts.Enums;
using Assets.BelnoFen.Scripts.Input;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.UI
{
    public static class SceneManager
    {
        private static readonly object captureInputObject = new object();

        private static bool isSceneChanging;

        private static GameObject sceneObject;

        public static bool IsFadeOut { get; set; }

        public static void LoadScene(string name)
        {
            if (isSceneChanging)
            {
                Global.Logger.Write(
                    "Ignoring switching scene to " + name
                    + ". Already switching on some scene, need to wait for fade in...",
                    LogSeverity.Warning);
                return;
            }

            Global.Logger.Write("Starting switching scene to " + name);

            isSceneChanging = true;

            // The private token object pairs this capture with the release after the load.
            GameInput.Instance.CaptureInput(captureInputObject);

            EnsureSceneObjectExists();

            var component = sceneObject.GetComponent<SceneChangeFadeEffect>();
            if (component == null)
            {
                component = sceneObject.AddComponent<SceneChangeFadeEffect>();
            }

            // Intro uses a one-second fade, and the value stays on the component until a fade-out
            // destroys it.
            if (name == "Intro")
            {
                component.FadeDurationSeconds = 1;
            }

            component.ExecuteOnCompleted = () => Application.LoadLevel(name);
            component.Init(isFadeIn: true);
        }

        private static void EnsureSceneObjectExists()
        {
            if (sceneObject != null)
            {
                return;
            }

            sceneObject = new GameObject("SceneManager");
            // OnLevelWasLoaded is handed to the ComponentExecuteActionOnLevelLoad component on
            // this object. DontDestroyOnLoad keeps the object, and with it the fade, across level
            // loads.
            sceneObject.AddComponent<ComponentExecuteActionOnLevelLoad>().Action = OnLevelWasLoaded;
            UnityEngine.Object.DontDestroyOnLoad(sceneObject);
            Global.Logger.Write("Created scene object");
        }

        private static void OnLevelWasLoaded()
        {
            isSceneChanging = false;

            IsFadeOut = true;

            // Collects garbage and waits for finalizers right after the switch, while the screen
            // is still covered.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();

            GameInput.Instance.ReleaseInput(captureInputObject);

            Global.Logger.Write("Scene switched to " + Application.loadedLevelName);

            PauseManager.UnpauseGame();
            
            EnsureSceneObjectExists();
            
            // Usually finds the component that the fade-in left opaque, so the fade-out starts
            // from alpha 1.
            var component = sceneObject.GetComponent<SceneChangeFadeEffect>();
            if (component == null)
            {
                component = sceneObject.AddComponent<SceneChangeFadeEffect>();
            }

            if (Application.loadedLevelName == "Intro")
            {
                component.FadeDurationSeconds = 1;
            }

            component.ExecuteOnCompleted = () => IsFadeOut = false;
            component.Init(isFadeIn: false);
        }
    }
}
