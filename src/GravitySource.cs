// A point that pulls pickups (a magnet relic, see PickUpPuller): one per owner transform, removed by RemoveGravitySource.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GravitySource {
	public static Dictionary<Transform, GravitySource> gravitySources = new Dictionary<Transform, GravitySource>();

	Transform owner;
	Vector3 offset;
	float force;
	float radius;
	Type[] filters;

	/// <summary>
	/// A second source on the same transform replaces the first.
	/// </summary>
	public static void AddGravitySource(Transform t, Vector3 offset, float force, float radius, Type[] filters) {
		gravitySources[t] = new GravitySource() { owner = t, offset = offset, force = force, radius = radius, filters = filters };
	}

	public static void RemoveGravitySource(Transform t) {
		gravitySources.Remove(t);
	}

	/// <summary>
	/// No filters pulls every pickup; otherwise the pickup type must be, or derive from, one of them
	/// (unresolved null entries match nothing). A destroyed owner pulls nothing.
	/// </summary>
	public bool IsValid(Type pickUpType) {
		if (owner == null) return false;
		if (filters.Length == 0) return true;
		foreach (Type f in filters) {
			if (f != null && f.IsAssignableFrom(pickUpType)) return true;
		}
		return false;
	}

	/// <summary>
	/// Within radius of owner+offset the velocity gains force per second toward that point; farther
	/// away it is returned unchanged.
	/// </summary>
	public Vector3 ApplyForce(Vector3 position, Vector3 velocity) {
		Vector3 diff = owner.position + offset - position;
		if (diff.sqrMagnitude > radius * radius) return velocity;
		return velocity + diff.normalized * force * Time.deltaTime;
	}
}
