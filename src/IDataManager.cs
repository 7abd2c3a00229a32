/*
 * Declares a contract for key-based persistence. It covers generic and typed saves and loads,
 * deletion that returns a bool, and getting or setting the whole backing dictionary, with optional
 * map flags on saving and on string loads.
 */
using System.Collections;
using System.Collections.Generic;

public interface IDataManager {
	IDictionary getMap();
	void setMap(IDictionary map);
	void saveData<T>(string key, T value, bool addToMap = true);
	string loadStringData(string key, bool addMap = true);
	bool loadBoolData(string key);
	int loadIntData(string key);
	long loadLongData(string key);
	float loadFloatData(string key);
	double loadDoubleData(string key);
	IDictionary loadDictionaryData(string key);
	bool deleteData(string key);
	T getData<T>(string key);
}
