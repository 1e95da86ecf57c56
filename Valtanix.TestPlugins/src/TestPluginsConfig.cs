/*
 * Holds the per-area settings for the test plugin set as one config node. The node is stored under
 * the key "testPlugins" and can be created from the editor asset menu with a default file name.
 * Each settings area is a public field created inline, so a fresh instance never has a null
 * section.
 */
using Valtanix.Config;
using Valtanix.TestPlugins.Adverts;
using Valtanix.TestPlugins.Configuration;
using Valtanix.TestPlugins.LocalNotifications;
using Valtanix.TestPlugins.Privacy;
using Valtanix.TestPlugins.Sys;
using Valtanix.TestPlugins.Leaderboards;
using Valtanix.TestPlugins.Store;
using Valtanix.TestPlugins.Social;
using Valtanix.TestPlugins.Tracking;
using Valtanix.TestPlugins.PushNotifications;
using Valtanix.Unity;
using UnityEngine;

namespace Valtanix.TestPlugins
{
	[CreateAssetMenu(fileName = DefaultNodeFileName, menuName = "Core/Test Plugins/Create Config")]
	public class TestPluginsConfig : ConfigNode
	{
      public const string ConfigKey = "testPlugins";
      public const string DefaultNodeFileName = "Test Plugins Config";

      /// <summary>
      /// Returns the constant ConfigKey, so every instance reports the same key.
      /// </summary>
      public override string Key
      {
         get
         {
            return ConfigKey;
         }
      }

      /// <summary>
      /// Fixed false, so this node opts out of Google Sheets support.
      /// </summary>
      public override bool SupportsGoogleSheets
      {
         get
         {
            return false;
         }
      }

      public  AdsConfig ads = new AdsConfig();
      public  ConfigurationConfig config = new ConfigurationConfig();
      public  SystemConfig system = new SystemConfig();
      public  StoreNativeConfig store = new StoreNativeConfig();
      public  SocialConfig social = new SocialConfig();
      public  PushNotificationsConfig pushNotification = new PushNotificationsConfig();
      public  GameServicesConfig gameServices = new GameServicesConfig();
      public  PrivacyConfig privacyConfig =  new PrivacyConfig();
   }
}
