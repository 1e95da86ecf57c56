/*
 * Action outcome like ActionResult, with an extra Cancel value.
 */
namespace Valtanix.TestPlugins.TestConfig
{
   public enum ActionResultExtended
   {
      Success,
      Fail,
      Cancel
   }
}
