/*
 * Marker component: MenuGroup indexes only children that carry it.
 */
using UnityEngine;

public class MenuGroupMember : MonoBehaviour
{
}
