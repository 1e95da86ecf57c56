/*
 * Two-value outcome, success or failure, for test plugin actions.
 */
namespace Valtanix.TestPlugins.TestConfig
{
   public enum ActionResult
   {
      Success,
      Fail
   }
}
