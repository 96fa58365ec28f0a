/*
 * Switches between a location's fight scene and its menu scene. Every public request first checks
 * whether the target is already loaded and, if so, only runs its callback. Otherwise _LoadScene
 * starts one asynchronous load coroutine, which may show a loading popup, records the new current
 * scene, raises OnSceneLoaded and then runs the callback. _currentScene and _sceneLoading are the
 * state these steps share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Vellatix;
using Vellatix.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Vellatix.Duels
{
    public class SceneLoader : Singleton<SceneLoader>
    {
        public static event Action<SceneInfo> OnSceneLoaded;

        private SceneInfo _currentScene;

        private AsyncOperation _sceneLoading;
        
        /// <summary>
        /// One-shot switch: the next LoadBattle skips loading whatever the scene, then clears it.
        /// </summary>
        public bool testNotLoadNextFightScene;

        protected override SceneLoader GetThis()
        {
            return this;
        }
        
        public void LoadBattle(LocationInfo locationInfo, Action onLoaded)
        {
            LoadBattle(locationInfo, false, onLoaded);
        }

        public void LoadBattle(LocationInfo locationInfo, bool force, Action onLoaded)
        {
            //если текущая сцена файтовая, то просто возвращаем управление
            if (testNotLoadNextFightScene || (!force && (_currentScene == locationInfo.fightScene || isFightScene)))
            {
                // Reached when the test switch is on, or, without force, when the fight scene is
                // the recorded current scene or the active scene is any location's fight scene.
                // Here onLoaded runs before OnSceneLoaded, which receives null.
                CommonUtils.SafeInvoke(onLoaded);
                testNotLoadNextFightScene = false;
                CommonUtils.SafeInvoke(OnSceneLoaded, (SceneInfo)null);
                return;
            }

            _LoadScene(locationInfo.fightScene, null, false, onLoaded);
        }

        public void LoadMenu()
        {
            // Returns to the current location's menu with the default loading screen and opens the
            // main menus once loaded.
            LoadMenu(App.instance.profile.currentLocation, GameDefaults.instance.defaultLoadingScreen,
                GUIGame.instance.MainMenus);
        }
        
        public void LoadMenu(GUIFrameInfo frameInfo)
        {
            LoadMenu(App.instance.profile.currentLocation, GameDefaults.instance.defaultLoadingScreen,
                () => { GUIFrames.instance.Show(frameInfo);});
        }

        public void LoadMenu(LocationInfo locationInfo, GUIPopupInfo loadingScreen, Action onLoaded)
        {
            if (_currentScene == locationInfo.menuScene)
            {
                CommonUtils.SafeInvoke(onLoaded);
                return;
            }

            // A null loading screen falls back to the default one.
            if (loadingScreen == null)
            {
                loadingScreen = GameDefaults.instance.defaultLoadingScreen;
            }
            
            _LoadScene(locationInfo.menuScene, loadingScreen, true, onLoaded);
        }
        
        public void LoadMenu(LocationInfo locationInfo, Action onLoaded)
        {
            if (_currentScene == locationInfo.menuScene)
            {
                CommonUtils.SafeInvoke(onLoaded);
                return;
            }

            
            // Uses the location's own loading screen; when that is null, no popup is shown.
            _LoadScene(locationInfo.menuScene, locationInfo.loadingScreen, true, onLoaded);
        }

        private void _LoadScene(SceneInfo sceneInfo, GUIPopupInfo loadingPopupInfo, bool hidePopupAfterLoading, Action onLoaded)
        {
            // Only one load runs at a time: a request made while another is in progress is
            // dropped, and its onLoaded is never called.
            if (_sceneLoading != null) return;
            StartCoroutine(C_LoadScene(sceneInfo, loadingPopupInfo, hidePopupAfterLoading, onLoaded));
        }
        
        private void S_LoadScene(SceneInfo sceneInfo, GUIPopupInfo loadingPopupInfo, Action onLoaded)
        {
            GUIPopups.instance.HideAll();

            if (loadingPopupInfo != null)
            {
                GUIPopups.instance.Show(loadingPopupInfo);
            }

            SceneManager.LoadScene(sceneInfo.name, LoadSceneMode.Single);

            _sceneLoading = null;

            if (loadingPopupInfo != null)
            {
                GUIPopups.instance.Hide(loadingPopupInfo);
            }

            _currentScene = sceneInfo;
            CommonUtils.SafeInvoke(OnSceneLoaded, sceneInfo);
            CommonUtils.SafeInvoke(onLoaded);
        }

        private IEnumerator C_LoadScene(SceneInfo sceneInfo, GUIPopupInfo loadingPopupInfo, bool hidePopupAfterLoading, Action onLoaded)
        {
            Debug.Log("Start C_LoadScene for " + sceneInfo.name);
            
            GUIPopups.instance.HideAll();

            if (loadingPopupInfo != null)
            {
                GUIPopups.instance.Show(loadingPopupInfo);
            }

            
            AsyncOperation async = SceneManager.LoadSceneAsync(sceneInfo.name, LoadSceneMode.Single);
            
            _sceneLoading = async;

            // Unity keeps an asynchronous load's progress at 0.9 until the scene is activated, so
            // this loop waits for loading to finish.
            while (async.progress < 0.9f)
            {
                yield return null;
            }
            
            async.allowSceneActivation = true;

            // isDone becomes true once the new scene has finished activating.
            while (!async.isDone)
            {
                yield return null;
            }
            
            
            _sceneLoading = null;

            if (loadingPopupInfo != null)
            {
                // When false, a loading popup that was shown stays up after the load.
                if (hidePopupAfterLoading)
                {
                    GUIPopups.instance.Hide(loadingPopupInfo);
                }

            }

            // The current scene is recorded before the event and callback, so handlers that call
            // back into the loader see the new scene.
            _currentScene = sceneInfo;
            CommonUtils.SafeInvoke(OnSceneLoaded, sceneInfo);
            CommonUtils.SafeInvoke(onLoaded);
        }

        public static bool isFightScene
        {
            get
            {
                // The active scene is matched to a SceneInfo by name; it counts as a fight scene
                // if any location lists it as its fightScene.
                var sceneInfo = DB.GetItem<SceneInfo>(SceneManager.GetActiveScene().name);

                if (sceneInfo == null)
                {
                    return false;
                }

                return DB.GetItems<LocationInfo>().Where(l => l.fightScene == sceneInfo).Any();
            }
        } 
    
    }
}
