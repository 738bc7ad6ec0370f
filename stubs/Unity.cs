// Stand-in for the Unity engine: game objects, components and transforms, with no rendering.
using System.Collections;
using System.Reflection;

namespace UnityEngine;

public class Object
{
	public string name { get; set; }
	/// <summary>
	/// Only null converts to false here; Unity also gives false for a destroyed object.
	/// </summary>
	public static implicit operator bool(Object o) => o is not null;
}

public class GameObject : Object
{
	readonly List<Component> m_components = [];
	public GameObject(string name) { this.name = name; m_components.Add(transform = new Transform { gameObject = this }); }
	public Transform transform { get; }
	public bool activeSelf { get; private set; } = true;
	bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

	public void SetActive(bool value)
	{
		activeSelf = value;
		if (!activeInHierarchy) return;
		foreach (var component in m_components.ToArray()) Awake(component);
		foreach (Transform child in transform) child.gameObject.SetActive(child.gameObject.activeSelf);
	}

	public T AddComponent<T>() where T : Component
	{
		var component = Activator.CreateInstance<T>();
		component.gameObject = this;
		m_components.Add(component);
		if (activeInHierarchy) Awake(component);
		return component;
	}

	static void Awake(Component component)
	{
		if (component.m_awoken) return;
		component.m_awoken = true;
		component.GetType().GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
	}

	public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();
	public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
	/// <summary>
	/// Inactive children are searched here too; by default Unity skips inactive objects.
	/// </summary>
	public T GetComponentInChildren<T>() => GetComponent<T>() ?? transform.Cast<Transform>().Select(t => t.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
	public T GetComponentInParent<T>() => GetComponent<T>() ?? (transform.parent ? transform.parent.GetComponentInParent<T>() : default);
}

public class Component : Object
{
	internal bool m_awoken;
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;
	public new string name => gameObject.name;
	public T GetComponent<T>() => gameObject.GetComponent<T>();
	public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
	public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
	public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
}

public class MonoBehaviour : Component;

public class Transform : Component, IEnumerable
{
	readonly List<Transform> m_children = [];
	public Vector3 position;
	public Quaternion rotation;
	public Transform parent { get; private set; }
	/// <summary>
	/// The transform is never removed from its old parent's children here, which Unity does.
	/// </summary>
	public void SetParent(Transform value) => (parent = value).m_children.Add(this);
	public Transform Find(string path) => path.Split('/').Aggregate(this, (t, name) => t?.m_children.Find(c => c.name == name));
	public IEnumerator GetEnumerator() => m_children.GetEnumerator();
}

public struct Vector3;
public struct Quaternion;
