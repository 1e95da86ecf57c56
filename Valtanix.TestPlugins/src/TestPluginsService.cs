/*
 * Implements IPluginsService by creating one object per plugin area in the constructor and
 * exposing each through a read-only interface property. When the service framework initializes it,
 * Initialize calls Initialize on the plugin objects in a fixed order and then raises Initialized.
 * Deinitialize first cancels delayed actions queued through Utils, then deinitializes the same
 * objects in the same order. Game-state changes are only logged.
 */
using System;
using Valtanix;
using Valtanix.Logging;
using Valtanix.Plugins;
using Valtanix.Plugins.Adverts;
using Valtanix.Plugins.Configuration;
using Valtanix.Plugins.GameServices;
using Valtanix.Plugins.LocalNotifications;
using Valtanix.Plugins.Privacy;
using Valtanix.Plugins.PushNotifications;
using Valtanix.Plugins.Social;
using Valtanix.Plugins.Sys;
using Valtanix.Plugins.Tracking;
using Valtanix.TestPlugins;
using Valtanix.TestPlugins.Adverts;
using Valtanix.TestPlugins.Configuration;
using Valtanix.TestPlugins.LocalNotifications;
using Valtanix.TestPlugins.Privacy;
using Valtanix.TestPlugins.PushNotifications;
using Valtanix.TestPlugins.Social;
using Valtanix.TestPlugins.Sys;
using Valtanix.TestPlugins.Leaderboards;
using Valtanix.TestPlugins.Store;
using Valtanix.TestPlugins.Tracking;
using Valtanix.TestPlugins.Utilities;
using Valtanix.Unity;
using UnityEngine;
using IStoreNative = Valtanix.Plugins.IStoreNative;
using Logger = Valtanix.Logging.Logger;

namespace Valtanix.TestPlugins
{
   [RequiredServices(typeof(IMonoBehaviourHostService))]
   [InitializeAfterServices(typeof(ILoggerConfiguratorService))]
   [FormerlyKnownAs("Valtanix.TestModules.Plugins.Plugins")]
   public class TestPluginsService : CoreService, IPluginsService
   {
      #region Public

      /// <summary>
      /// The plugin objects exist from construction onward, so the properties are non-null even
      /// before Initialize runs.
      /// </summary>
      public TestPluginsService()
      {
         Ads = new Ads();
         Store = new StoreNative();
         Tracking = new Tracking.Tracking();
         System = new SystemNative();
         PushNotification = new PushNotification();
         LocalNotification = new LocalNotification();
         Config = new Configuration.Config();
         Social = new SocialPlugins();
         GameServices = new GameServicesPlugin();
         Privacy = new Privacy.Privacy();
      }

      public event Action Initialized;

      /// <summary>
      /// The accessors ignore the handler, so subscribing is accepted but nothing is stored and the
      /// event is never raised.
      /// </summary>
      public event Action ResetInapps
      {
         add
         {
         }
         remove
         {
         }
      }

      /// <summary>
      /// Assigned only in the constructor; the private setter keeps callers from replacing the
      /// plugin.
      /// </summary>
      public IAds Ads
      {
         get;
         private set;
      }

      public IStoreNative Store
      {
         get;
         private set;
      }

      public ITracking Tracking
      {
         get;
         private set;
      }

      public ISystem System
      {
         get;
         private set;
      }

      public IPushNotification PushNotification
      {
         get;
         private set;
      }

      public ILocalNotification LocalNotification
      {
         get;
         private set;
      }

      public ISocial Social
      {
         get;
         private set;
      }

      public IConfig Config
      {
         get;
         private set;
      }

      public IGameServices GameServices
      {
         get;
         private set;
      }

      public IPrivacy Privacy
      {
         get;
         private set;
      }

      #endregion

      #region Protected Metods

      protected override void Initialize()
      {
         Ads.Initialize();
         Store.Initialize();
         Tracking.Initialize();
         System.Initialize();
         PushNotification.Initialize();
         Config.Initialize();
         Social.Initialize();
         GameServices.Initialize();
         Privacy.Initialize();

         // Raised only after the plugin Initialize calls above return; the null check skips it
         // when nobody has subscribed.
         if (Initialized != null)
         {
            Initialized();
         }
      }

      protected override void Deinitialize()
      {
         // Cancelling first keeps randomly delayed callbacks scheduled through Utils from running
         // while or after the plugins below are torn down.
         Utils.CancelAllPendingActions();

         Ads.Deinitialize();
         Store.Deinitialize();
         Tracking.Deinitialize();
         System.Deinitialize();
         PushNotification.Deinitialize();
         Config.Deinitialize();
         Social.Deinitialize();
         GameServices.Deinitialize();
         Privacy.Deinitialize();
      }

      #endregion

      #region IPluginsService

      /// <summary>
      /// Only logs the new state; nothing else in the service reacts to it.
      /// </summary>
      public void SetGameState(GameState gameState)
      {
         Log.InfoFormat("Set game state to {0}", gameState);
      }

      /// <summary>
      /// Explicit interface member that forwards to the inherited IsInitialized.
      /// </summary>
      bool IPluginsService.IsInitialized
      {
         get { return IsInitialized; }
      }

      #endregion
   }
}
