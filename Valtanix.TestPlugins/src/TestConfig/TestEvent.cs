/*
 * Routes an outcome value to one of three optional actions, so each test plugin can pick its
 * success or failure path from configuration. Each outcome is logged first, and a missing action
 * only produces a warning.
 */
using System;

namespace Valtanix.TestPlugins.TestConfig
{
    [Serializable]
    public class TestEvent
    {
        public Action SuccessAction { get; set; }
        public Action FailAction { get; set; }
        public Action CancelAction { get; set; }

        public void PerformAction(ActionResult result)
        {
            Log.Info("PerformAction " + result);

            // Only Success and Fail are handled; any other value is logged and nothing runs.
            switch (result)
            {
                case ActionResult.Success:
                    if (SuccessAction != null) SuccessAction();
                    else Log.Warning("Undefined succes action");
                    break;
                case ActionResult.Fail:
                    if (FailAction != null) FailAction();
                    else Log.Warning("Undefined fail action");
                    break;
            }
        }

        public void PerformAction(ActionResultExtended result)
        {
            Log.Info("PerformAction " + result);

            // Adds Cancel to the same routing; unmatched values again only log.
            switch (result)
            {
                case ActionResultExtended.Success:
                    if (SuccessAction != null) SuccessAction();
                    else Log.Warning("Undefined succes action");
                    break;
                case ActionResultExtended.Fail:
                    if (FailAction != null) FailAction();
                    else Log.Warning("Undefined fail action");
                    break;
                case ActionResultExtended.Cancel:
                    if (CancelAction != null) CancelAction();
                    else Log.Warning("Undefined cancel action");
                    break;
            }
        }
    }
}
