/*
 * Serves configuration from the local "testPlugins" settings. Initialize keeps the
 * "config/parameters" subtree for GetParameter lookups and a deserialized copy for IsInReview. The
 * downloaded flag is always true, and the download event discards its handlers.
 * ParametersDictionary turns a list of key/value pairs into a flat property tree.
 */
using System;
using System.Collections.Generic;
using Valtanix.Plugins.Configuration;
using Valtanix.Data;
using Valtanix.Serialization.Json;
using UnityEngine;
using Valtanix.TestPlugins.Utilities;
namespace Valtanix.TestPlugins.Configuration
{
    public class Config : IConfig
    {
        private TestPluginsConfig config;
        private PropertyTree parametersPropertyTree;

        public Config()
        {
        }

        #region Properties

        public bool IsConfigDownloaded => true;

        #endregion

        #region Methods

        public void Initialize()
        {
            // If the section is missing, parametersPropertyTree is not set, and GetParameter
            // returns its default for every key.
            var testPlugins = Core.Config.GetPropertyTree("testPlugins");
            if (testPlugins != null)
            {
                parametersPropertyTree = testPlugins.GetPropertyTree("config/parameters");
            }
            config = Core.Config.GetDeserializedPropertyTree<TestPluginsConfig>("testPlugins");
        }

        public void Deinitialize()
        {
        }

        public bool IsInReview()
        {
            if (config != null)
            {
                return config.config.isInReview;
            }
            return false;
        }

        public string GetParameter(string key, string defaultValue = "")
        {
            if (parametersPropertyTree != null && parametersPropertyTree.ContainsPropertyKey(key))
            {
                // The explicit cast throws InvalidCastException when the stored value is not a
                // string.
                return (string)parametersPropertyTree.GetProperty(key);
            }
            return defaultValue;
        }

        public event Action NewConfigDownloaded
        {
            add {}
            remove {}
        }

        #endregion
    }

    [Serializable]
    public class ConfigurationConfig
    {
        public bool isInReview;
        public ParametersDictionary parameters;
    }

    [Serializable]
    public class ParametersDictionary : ICustomJsonSerialization
    {
        public List<ConfigParameter> parameterList = new List<ConfigParameter>();

        /// <summary>
        /// Skips null entries and entries with a null or empty key: [{a,1}, null, {"",x}] yields a
        /// tree holding only a.
        /// </summary>
        public PropertyTree Serialize()
        {
            var propertyTree = new PropertyTree();
            foreach (ConfigParameter parameter in parameterList)
            {
                if (parameter == null || String.IsNullOrEmpty(parameter.key))
                {
                    continue;
                }

                propertyTree.AddProperty(parameter.key, parameter.value);
            }

            return propertyTree;
        }

        /// <summary>
        /// Does nothing with the incoming tree.
        /// </summary>
        public void Deserialize(PropertyTree propertyTree)
        {
        }
    }

    [Serializable]
    public class ConfigParameter
    {
        public string key;
        public string value;
    }
}
