using System.Collections.Generic;

/// <summary>
/// A prefab that ObjectPooler keeps instances of. One registration a name: a later one replaces it.
/// </summary>
public class SerializableGO {
	private static List<SerializableGO> instances = new List<SerializableGO>();

	public string name;
	public int numberOfInstances;
	public float timeToDeactivate = 0;

	public SerializableGO(string name, int numberOfInstances) {
		this.name = name;
		this.numberOfInstances = numberOfInstances;
		int index = instances.FindIndex(instance => instance.name.Equals(name));
		if(index >= 0) {
			instances[index] = this;
		} else {
			instances.Add(this);
		}
	}

	public static List<SerializableGO> getAllInstances() {
		return instances;
	}
}
