/*
 * Holds the game's play state and sends resets out to registered objects. ResetableObject
 * instances register in a static list. OnResetGame hides the reset prompt, calls OnResetGame on
 * each object in registration order, then hides the title screen. OnPlayGame sets the playing flag
 * and runs the first reset, while ResetRequired only shows the prompt. IsPlayingGame reads through
 * the static instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Soapbox
{
    public class ResetManager : MonoBehaviour
    {
        public static ResetManager instance;
        /// <summary>
        /// The list is static, so it outlives any one manager; objects add themselves in Start and
        /// remove themselves in OnDestroy.
        /// </summary>
        static List<ResetableObject> sResetableObjects = new List<ResetableObject>();

        bool mIsPlayingGame = false;

        [SerializeField]
        private GameObject ResetNotification;
        [SerializeField]
        private GameObject TitleScreen;

        public static void AddResetObject(ResetableObject obj)
        {
            sResetableObjects.Add(obj);
        }

        public static void RemoveResetObject(ResetableObject obj)
        {
            sResetableObjects.Remove(obj);
        }

        void Awake()
        {
            instance = this;
            ResetNotification.SetActive(false);
            TitleScreen.SetActive(true);
        }

        public static bool IsPlayingGame()
        {
            return ResetManager.instance.mIsPlayingGame;
        }

        public void OnPlayGame()
        {
            this.mIsPlayingGame = true;
            OnResetGame();
        }

        public void ResetRequired()
        {
            ResetNotification.SetActive(true);
        }

        public void OnResetGame()
        {
            ResetNotification.SetActive(false);

            foreach(ResetableObject obj in sResetableObjects)
            {
                obj.OnResetGame();
            }

            TitleScreen.SetActive(false);
        }
    }
}
