using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps the map of everything loaded or saved; SoomlaDataManager stores the values.
/// </summary>
public abstract class DataManager : IDataManager
{
	public static DataManager instance = new SoomlaDataManager();

	private IDictionary map = new Dictionary<string, object>();

	public IDictionary getMap()
	{
		return map;
	}

	/// <summary>
	/// The given map becomes the data: each entry is saved, a map as IDictionary.
	/// </summary>
	public void setMap(IDictionary map)
	{
		this.map = new Dictionary<string, object>();
		foreach (DictionaryEntry entry in map) {
			if (entry.Value is IDictionary) {
				saveData<IDictionary>((string)entry.Key, (IDictionary)entry.Value);
			} else {
				saveData<object>((string)entry.Key, entry.Value);
			}
		}
	}

	/// <summary>
	/// Whole numbers are kept as long, as the cloud data's JSON gives them back, so the two merge.
	/// </summary>
	public void addDataToMap(string key, object value)
	{
		map[key] = value is int ? (long)(int)value : value;
	}

	public T getData<T>(string key)
	{
		return map.Contains(key) ? (T)map[key] : default(T);
	}

	public virtual void saveData<T>(string key, T value, bool addToMap = true)
	{
		if (addToMap) {
			addDataToMap(key, value);
		}
	}

	public abstract string loadStringData(string key, bool addMap = true);
	public abstract bool loadBoolData(string key);
	public abstract int loadIntData(string key);
	public abstract long loadLongData(string key);
	public abstract float loadFloatData(string key);
	public abstract double loadDoubleData(string key);
	public abstract IDictionary loadDictionaryData(string key);
	public abstract bool deleteData(string key);
}
