using System.Collections.Generic;
using UnityEngine;

// The grid of rail and road pieces (cells of 5 units, levels of 11) that tells each wheel on which piece it is.
public class ViasIndex {
	private static ViasIndex instance;
	private GameObject escena;	// lives as long as the scene: a level load destroys it and the grid starts empty
	private Dictionary<string, List<Railway>> vias = new Dictionary<string, List<Railway>>();
	private Dictionary<string, List<Road>> roads = new Dictionary<string, List<Road>>();

	public static ViasIndex getInstance (){
		if(instance == null || !instance.escena){
			instance = new ViasIndex();
			instance.escena = new GameObject("ViasIndex");
		}
		return instance;
	}
	public virtual void addViaIndex (int x, int level, int z, Railway via){
		add(vias, x + "," + level + "," + z, via);
	}
	public virtual void addRoadIndex (int x, int z, Road road){
		add(roads, x + "," + z, road);
	}
	public virtual Railway checkViaIndex (int x, int level, int z, GameObject wheel, Railway current){
		Railway next = find(vias, x + "," + level + "," + z, current);
		if(next != current){
			if(current != null) current.OnTriggerExitNew(wheel);
			if(next != null) next.OnTriggerEnterNew(wheel);
		}
		return next;
	}
	public virtual Road checkRoadIndex (int x, int z, GameObject wheel, Road current){
		Road next = find(roads, x + "," + z, current);
		if(next != current){
			if(current != null) current.OnTriggerExitNew(wheel);
			if(next != null) next.OnTriggerEnterNew(wheel);
		}
		return next;
	}
	private static void add<T> (Dictionary<string, List<T>> grid, string key, T piece){
		List<T> list;
		if(!grid.TryGetValue(key, out list)){
			list = new List<T>();
			grid[key] = list;
		}
		list.Add(piece);
	}
	private static T find<T> (Dictionary<string, List<T>> grid, string key, T current) where T : class {
		List<T> list;
		if(!grid.TryGetValue(key, out list)) return null;
		if(current != null && list.Contains(current)) return current;
		return list[0];
	}
}
