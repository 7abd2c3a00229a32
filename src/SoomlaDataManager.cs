/*
 * Persists game values through KeyValueStorage, which holds strings, and mirrors them into the
 * base DataManager's map. Dictionaries are written as JSON and every other type as its ToString
 * text, so each typed loader parses that text back. A failed parse yields a default (false, 0 or
 * null) and leaves the map untouched; a successful one records the value with addDataToMap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GAMiniJSON;
using Soomla;

public class SoomlaDataManager : DataManager
{
    public override void saveData<T>(string key, T value, bool addToMap = true)
    {
        // Tests the static type T, not the runtime value, so a dictionary passed as T = object is
        // stored with ToString rather than as JSON.
        if (typeof(IDictionary).IsAssignableFrom(typeof(T)))
            KeyValueStorage.SetValue(key, Json.Serialize(value));
        else
            KeyValueStorage.SetValue(key, value.ToString());

        // Storage is written before the base call, which receives the original value and the
        // addToMap flag.
        base.saveData(key, value, addToMap);
    }

    public override string loadStringData(string key, bool addMap = true)
    {
        string data = KeyValueStorage.GetValue(key);

        // Passing false skips the map, as deleteData does.
        if (addMap) addDataToMap(key, data);

        return data;
    }

    public override bool loadBoolData(string key)
    {
        try
        {
            // bool.Parse ignores case, so true saved as "True" reads back as true; a null string
            // raises ArgumentNullException and yields false.
            bool data = bool.Parse(KeyValueStorage.GetValue(key));

            addDataToMap(key, data);
            return data;
        }
        catch (ArgumentNullException)
        {
            return false;
        }
        catch (FormatException)
        {
            return false;
        }
        catch (OverflowException)
        {
            return false;
        }
    }

    public override int loadIntData(string key)
    {
        try
        {
            // Example: stored "42" returns 42, while "4.2" throws FormatException and "3000000000"
            // throws OverflowException, both returning 0 without touching the map.
            int data = int.Parse(KeyValueStorage.GetValue(key));

            addDataToMap(key, data);
            return data;
        }
        catch (ArgumentNullException)
        {
            return 0;
        }
        catch (FormatException)
        {
            return 0;
        }
        catch (OverflowException)
        {
            return 0;
        }
    }

    public override long loadLongData(string key)
    {
        try
        {
            long data = long.Parse(KeyValueStorage.GetValue(key));

            addDataToMap(key, data);
            return data;
        }
        catch (ArgumentNullException)
        {
            return 0;
        }
        catch (FormatException)
        {
            return 0;
        }
        catch (OverflowException)
        {
            return 0;
        }
    }

    public override float loadFloatData(string key)
    {
        try
        {
            float data = float.Parse(KeyValueStorage.GetValue(key));

            addDataToMap(key, data);
            return data;
        }
        catch (ArgumentNullException)
        {
            return 0f;
        }
        catch (FormatException)
        {
            return 0f;
        }
        catch (OverflowException)
        {
            return 0f;
        }
    }

    public override double loadDoubleData(string key)
    {
        try
        {
            double data = double.Parse(KeyValueStorage.GetValue(key));

            addDataToMap(key, data);
            return data;
        }
        catch (ArgumentNullException)
        {
            return 0;
        }
        catch (FormatException)
        {
            return 0;
        }
        catch (OverflowException)
        {
            return 0;
        }
    }

    public override IDictionary loadDictionaryData(string key)
    {
        try
        {
            string serializedData = KeyValueStorage.GetValue(key);
            // Any result that is not an IDictionary, including null, becomes an empty
            // Dictionary<string, long>, which is still added to the map and returned.
            IDictionary dict = Json.Deserialize(serializedData) as IDictionary ?? new Dictionary<string, long>();

            addDataToMap(key, dict);
            return dict;
        }
        catch (ArgumentNullException)
        {
            // null comes back only when one of these exceptions escapes the read or the
            // deserialization.
            return null;
        }
        catch (FormatException)
        {
            return null;
        }
        catch (OverflowException)
        {
            return null;
        }
    }

    public override bool deleteData(string key)
    {
        loadStringData(key, false);

        // A null or empty key deletes nothing and returns false; any other key is deleted and
        // reports true whether or not a value was stored under it.
        if (!string.IsNullOrEmpty(key))
        {
            KeyValueStorage.DeleteKeyValue(key);
            return true;
        }

        return false;
    }
}
