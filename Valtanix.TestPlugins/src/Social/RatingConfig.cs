/*
 * Rating settings: isAvailable defaults to true, and ratingResult starts at the enum's default
 * value.
 */
using System;
using Valtanix.TestPlugins.TestConfig;
namespace Valtanix.TestPlugins.Social
{
    [Serializable]
    public class RatingConfig
    {
        public ActionResult ratingResult;
        public bool isAvailable = true;
    }
}
