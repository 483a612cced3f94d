/*
 * At Awake, indexes the direct children that carry MenuGroupMember by their GameObject names; the
 * indexer returns null for unknown names, and two such children with the same name make Add throw.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuGroup : MonoBehaviour
{
	public string sceneMenusName;

	Dictionary<string, GameObject> menus;

	private void Awake()
	{
		menus = new Dictionary<string, GameObject>();
		for(int i=0; i<transform.childCount; i++)
		{
			GameObject menu = transform.GetChild(i).gameObject;
			if(menu.GetComponent<MenuGroupMember>())
			{
				menus.Add(menu.name, menu);
			}
		}
	}

	public GameObject this[string index] { get { return menus.ContainsKey(index) ? menus[index] : null; } }
	public Dictionary<string, GameObject>.KeyCollection Keys { get { return menus.Keys; } }
	public Dictionary<string, GameObject>.ValueCollection Menus { get { return menus.Values; } }
}
