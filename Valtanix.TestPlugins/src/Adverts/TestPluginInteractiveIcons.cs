/*
 * Tracks which interactive-icon variants are on screen and links a UI component to window
 * visibility. InteractiveIcons keeps a list of shown variants: Show appends a variant and raises
 * IconsShown, Hide removes it and raises IconsHidden, and IsShown is true while the list is
 * non-empty. Its placement and scene-icon registration calls only log.
 * InitializeCoreUIInteractiveIcon attaches CoreUIInteractiveIcon. On Awake, that component finds
 * the enclosing IWindow and turns its WillShow and WillHide into its own Shown and Hidden events,
 * and turns a pointer click into Clicked.
 */
using System;
using System.Collections.Generic;
using Valtanix.Plugins.Adverts;
using Valtanix.TestPlugins.TestConfig;
using Valtanix.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace Valtanix.TestPlugins.Adverts
{
    public class InteractiveIcons : IInteractiveIcons
    {
        public event Action<string> IconsShown;
        public event Action<string> IconsHidden;

        private TestPluginsConfig config;

        public InteractiveIcons()
        {
            // The list is created here, so ShownVariants and IsShown work before Initialize.
            ShownVariants = new List<string>();
        }

        public List<string> ShownVariants { get; private set; }

        #region Properties

        public bool IsShown
        {
            get { return ShownVariants.Count > 0; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initialize must run first, because config is used here without a null check.
        /// </summary>
        public bool IsAvailable()
        {
            return config.ads.interactiveIcons.isAvailable;
        }

        public void Initialize()
        {
            config = Core.Config.GetDeserializedPropertyTree<TestPluginsConfig>("testPlugins");
        }

        public void Deinitialize()
        {
        }

        /// <summary>
        /// The registration and placement methods only log; size and timeToHide are not used.
        /// </summary>
        public void RegisterSceneInteractiveIcon(Int32 iconId)
        {
            Log.InfoFormat("RegisterSceneInteractiveIcon {0}", iconId);
        }

        public void UnegisterSceneInteractiveIcon(Int32 iconId, float timeToHide)
        {
            Log.InfoFormat("UnregisterSceneInteractiveIcon {0}", iconId);
        }

        public void RegisterInteractiveIconPlacement(int xPos, int yPos, int size)
        {
            Log.InfoFormat("Register interactive icon @ ({0}, {1})", xPos, yPos);
        }

        public void UnregisterInteractiveIconPlacement(int xPos, int yPos, float timeToHide)
        {
            Log.InfoFormat("Unregister interactive icon @ ({0}, {1})", xPos, yPos);
        }

        public void InitializeCoreUIInteractiveIcon(GameObject gameObject)
        {
            // Unity runs the component's Awake during AddComponent when the GameObject is active,
            // so the window hookup happens before this returns.
            gameObject.AddComponent<CoreUIInteractiveIcon>();
        }

        /// <summary>
        /// Duplicates are kept: Show("a") twice and then Hide("a") once leaves one "a", so IsShown
        /// stays true.
        /// </summary>
        public void Show(string variant)
        {
            ShownVariants.Add(variant);
            if(IconsShown != null)
            {
                IconsShown(variant);
            }
        }

        public void Hide(string variant)
        {
            // List.Remove drops only the first match and does nothing if the variant is absent,
            // yet IconsHidden is raised either way.
            ShownVariants.Remove(variant);
            if(IconsHidden != null)
            {
                IconsHidden(variant);
            }
        }

        #endregion

    }

    [Serializable]
    public class InteractiveIconsConfig
    {
        /// <summary>
        /// Defaults to true, so icons report available unless settings turn it off.
        /// </summary>
        public bool isAvailable = true;
    }

    public class CoreUIInteractiveIcon : MonoBehaviour, IPointerClickHandler, IPointerDownHandler
    {
        #region Fields

        public RawImage image;

        public event Action Clicked;
        public event Action Shown;
        public event Action Hidden;

        #endregion

        #region MonoBehaviour

        /// <summary>
        /// A RawImage assigned in the inspector is kept; otherwise the first one found on this
        /// object or its children is used, which may be null.
        /// </summary>
        protected void Awake()
        {
            if (image == null)
            {
                image = GetComponentInChildren<RawImage>();
            }
            InitializeWindowEvents();
        }

        protected void OnDestroy()
        {
            // The window is looked up again rather than stored; if no IWindow is found, there is
            // nothing to unsubscribe.
            var window = transform.GetComponentInParent<IWindow>();
            if (window == null)
            {
                return;
            }
            window.WillShow -= Window_WillShow;
            window.WillHide -= Window_WillHide;
        }

        #endregion

        #region Methods
        private void InitializeWindowEvents()
        {
            Log.Info("InitializeWindowEvents");
            var window = transform.GetComponentInParent<IWindow>();
            if (window == null)
            {
                Log.Error("Core UI Interactive Icon has to be placed in a window to work");
                return;
            }
            // Subscribing alone would miss a show that has already begun, so a window that is
            // already showing or visible gets Window_WillShow called now.
            if (window.IsShowing || window.IsVisible)
            {
                Window_WillShow();
            }
            window.WillShow += Window_WillShow;
            window.WillHide += Window_WillHide;
        }

        #endregion

        #region Interface Handlers

        void Window_WillShow()
        {
            Log.Info("Advert icon will show.");
            Show();
        }

        void Window_WillHide()
        {
            Log.Info("Advert icon will hide");
            Hide();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Click();
        }

        /// <summary>
        /// Empty, but implementing IPointerDownHandler makes this object take the press, so the
        /// down event stops here instead of bubbling to a parent handler, and the click reaches
        /// OnPointerClick.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
        }

        void Click()
        {
            if (Clicked != null)
            {
                Clicked();
            }
        }

        void Show()
        {
            if ( Shown != null )
            {
                Shown();
            }
        }

        void Hide()
        {
            if (Hidden != null)
            {
                Hidden();
            }
        }
        #endregion

    }
}
