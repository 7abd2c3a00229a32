using System;
using System.Collections;
using System.Collections.Generic;
using GAMiniJSON;
using Soomla;

public class SoomlaDataManager : DataManager
{
    public SoomlaDataManager()
    {
    }

    public override void saveData<T>(string key, T value, bool addToMap = true)
    {
        if (typeof(IDictionary).IsAssignableFrom(typeof(T)))
            KeyValueStorage.SetValue(key, Json.Serialize(value));
        else
            KeyValueStorage.SetValue(key, value.ToString());

        base.saveData(key, value, addToMap);
    }

    public override string loadStringData(string key, bool addMap = true)
    {
        string data = KeyValueStorage.GetValue(key);

        if (addMap) addDataToMap(key, data);

        return data;
    }

    public override bool loadBoolData(string key)
    {
        try
        {
            bool? data = bool.Parse(KeyValueStorage.GetValue(key));
            bool data_ = data == null ? default : (bool)data;

            addDataToMap(key, data_);
            return data_;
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
            int? data = int.Parse(KeyValueStorage.GetValue(key));
            int data_ = data == null ? default : (int)data;

            addDataToMap(key, data_);
            return data_;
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
            long? data = long.Parse(KeyValueStorage.GetValue(key));
            long data_ = data == null ? default : (long)data;

            addDataToMap(key, data_);
            return data_;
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
            float? data = float.Parse(KeyValueStorage.GetValue(key));
            float data_ = data == null ? default : (float)data;

            addDataToMap(key, data_);
            return data_;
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
            double? data = double.Parse(KeyValueStorage.GetValue(key));
            double data_ = data == null ? default : (double)data;

            addDataToMap(key, data_);
            return data_;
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
            IDictionary dict = Json.Deserialize(serializedData) as IDictionary;
            IDictionary dict_ = dict == null ? new Dictionary<string, long>() : dict;

            addDataToMap(key, dict_);
            return dict_;
        }
        catch (ArgumentNullException)
        {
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

        if (!string.IsNullOrEmpty(key))
        {
            KeyValueStorage.DeleteKeyValue(key);
            return true;
        }

        return false;
    }
}
