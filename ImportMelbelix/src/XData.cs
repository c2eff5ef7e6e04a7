/*
 * Keeps a set of string key/value pairs as one JSON object in a single string, and also stores and
 * reads typed objects inside it. Each Add deserializes that string into a dictionary, inserts or
 * replaces the key and serializes it back through the ref parameter, so callers must keep the
 * returned string. Get deserializes the same way and looks the key up. The generic overloads store
 * an object as its own JSON text under the key, and Get<T> parses that text back. Methods return
 * false on failure and leave the exception message in the shared LastError field instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using Newtonsoft;
using Newtonsoft.Json;

namespace ImportMelbelix
{
    #region XData

    public static class XData
    {
        /// <summary>
        /// Holds the message of the latest failure from any method here; success never clears it,
        /// so read it only right after a false result.
        /// </summary>
        public static String LastError;

        public static bool Add(ref string csXData, string csKey, string csValue)
        {
            try
            {
                if (string.IsNullOrEmpty(csXData))
                {
                    csXData = string.Empty;
                }
                // If parsing yields null, for example for empty input, the next step starts an
                // empty dictionary.
                Dictionary<string, string> Dictionary_ = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(csXData);
                if (Dictionary_ == null)
                {
                    Dictionary_ = new Dictionary<string, string>();
                }
                string v;
                // Adding a key that already exists overwrites its value, so each key keeps one
                // value.
                if (!Dictionary_.TryGetValue(csKey, out v))
                { Dictionary_.Add(csKey, csValue); }
                else { Dictionary_[csKey] = csValue; }
                csXData = Newtonsoft.Json.JsonConvert.SerializeObject(Dictionary_);
                return true;
            }
            catch (Exception ex)
            {
                // A null key or text that is not a JSON object of strings ends up here; csXData
                // then keeps its value.
                XData.LastError = ex.Message;
                return false;
            }
        }

        public static bool Get(string csXData, string csKey, out string csValue)
        {
            // Gives the out parameter a value before the try block, as the language requires on
            // every return path.
            csValue = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(csXData))
                {
                    csXData = string.Empty;
                }
                Dictionary<string, string> Dictionary_ = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(csXData);
                if (Dictionary_ != null)
                {
                    // On a missing key TryGetValue sets csValue to null, not to the empty string
                    // set above.
                    return Dictionary_.TryGetValue(csKey, out csValue);
                }
                return false;
            }
            catch (Exception ex)
            {
                XData.LastError = ex.Message;
                return false;
            }
        }

        public static bool ToJson<T>(T cObj, out string csJson)
        {
            csJson = string.Empty;
            try
            {
                csJson = Newtonsoft.Json.JsonConvert.SerializeObject(cObj);
                return true;
            }
            catch (Exception ex)
            {
                XData.LastError = ex.Message;
                return false;
            }
        }

        public static bool FromJson<T>(string csJson, out T cObj)
        {
            cObj = default(T);
            try
            {
                cObj = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(csJson);
                return true;
            }
            catch (Exception ex)
            {
                XData.LastError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The value is stored as JSON text inside a string, so {A:1} under "cfg" becomes
        /// {"cfg":"{\"A\":1}"} and reads back only through Get&lt;T&gt;.
        /// </summary>
        public static bool Add<T>(ref string csXData, T cXData, string csKey)
        {
            Dictionary<string, string> Dictionary_ = new Dictionary<string, string>();
            try
            {
                // Unlike the untyped Add, an empty or null key is turned away here with a fixed
                // code instead of an exception message.
                if (string.IsNullOrEmpty(csKey))
                {
                    XData.LastError = "INVALID_PARAMETER";
                    return false;
                }
                string csJson;
                ToJson<T>(cXData, out csJson);
                if (!string.IsNullOrEmpty(csXData))
                {
                    Dictionary_ = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(csXData);
                }
                string csT;
                if (!Dictionary_.TryGetValue(csKey, out csT))
                { Dictionary_.Add(csKey, csJson); }
                else { Dictionary_[csKey] = csJson; }
                csXData = Newtonsoft.Json.JsonConvert.SerializeObject(Dictionary_);
                return true;
            }
            catch (Exception ex)
            {
                XData.LastError = ex.Message;
                return false;
            }
        }

        public static bool Get<T>(string csXData, string csKey, out T cObj)
        {
            string csJson = string.Empty;
            cObj = default(T);
            Dictionary<string, string> Dictionary_ = new Dictionary<string, string>();
            try
            {
                if (string.IsNullOrEmpty(csKey))
                {
                    XData.LastError = "INVALID_PARAMETER";
                    return false;
                }
                // Empty data and a missing key both report NO_ITEM_FIND, so callers cannot tell
                // them apart.
                if (string.IsNullOrEmpty(csXData))
                {
                    XData.LastError = "NO_ITEM_FIND";
                    return false;
                }
                Dictionary_ = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(csXData);
                if (!Dictionary_.TryGetValue(csKey, out csJson))
                {
                    XData.LastError = "NO_ITEM_FIND";
                    return false;
                }
                // Returns the result of FromJson, so unreadable stored JSON reports false with
                // LastError set there.
                return FromJson<T>(csJson, out cObj);
            }
            catch (Exception ex)
            {
                XData.LastError = ex.Message;
                return false;
            }
        }
    }

    #endregion
}
