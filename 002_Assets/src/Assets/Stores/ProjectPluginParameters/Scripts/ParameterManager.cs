/*
 * Loads a platform-specific parameter config from Unity Resources and serves string, bool and int
 * lookups over it through a lazily created shared instance. One text asset names the current
 * platform, and that name is appended to a prefix to find the JSON config asset. The config is
 * parsed once, when the instance is constructed, and every lookup delegates to it.
 */
using System.Collections.Generic;
using MIVEFEN.LitJson;
using UnityEngine;

namespace MIVEFEN.ProjectPluginParameters
{
    public class ParameterManager
    {
        public const string ResourceConfigPath = "project-plugin-params-config-";
        public const string ResourceCurrentPlatformPath = "project-plugin-params-current";

        public static ParameterManager Instance
        {
            get
            {
                EnsureInstance();
                return instance;
            }
        }

        private static ParameterManager instance;
        public ParameterConfig currentConfig;

        public ParameterManager()
        {
            // currentConfig is null when no config asset matches the platform.
            currentConfig = LoadConfig();
        }

        public static void EnsureInstance()
        {
            if (instance == null)
                instance = new ParameterManager();
        }

        public string Get(string key)
        {
            return currentConfig.Get(key);
        }

        public bool Has(string key)
        {
            return currentConfig.Has(key);
        }

        public bool GetBool(string key)
        {
            string val = Get(key);

            // The match is exact and case-sensitive, so "yes" or "True" give false.
            return val == "YES" || val == "true";
        }

        public int GetInt(string key)
        {
            string val = Get(key);
            int res = 0;

            // A failed parse leaves res at 0, so missing, non-numeric or out-of-range values
            // return 0.
            int.TryParse(val, out res);

            return res;
        }

        public Dictionary<string, string> GetAll(System.Predicate<string> predicate)
        {
            return currentConfig.GetAll(predicate);
        }

        private static string GetCurrentPlatformString()
        {
            TextAsset txt = Resources.Load<TextAsset>(ResourceCurrentPlatformPath);
            string res = string.Empty;

            // When the asset is absent, LoadConfig looks up the prefix alone.
            if (txt)
            {
                res = txt.text;

                Resources.UnloadAsset(txt);
            }

            return res;
        }

        public static ParameterConfig LoadConfig()
        {
            string currentPlatform = GetCurrentPlatformString();

            // For example, a platform text of "ios" loads "project-plugin-params-config-ios".
            TextAsset txt = Resources.Load<TextAsset>(ResourceConfigPath + currentPlatform);

            if (!txt)
                return null;

            ParameterConfig res = ParameterConfig.FromJson(txt.text);
            // The asset can be released here because only the parsed config is kept.
            Resources.UnloadAsset(txt);

            return res;
        }
    }
}
