// Stands in for Unity's Instantiate: a deep copy of an object tree with its components, whose references inside the tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Transform parent)
		{
			if (ReferenceEquals(original, null) || original.destroyed)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				Object copy = original.CopyForInstantiate();
				copy.name = original.name + "(Clone)";
				copy.destroyed = false;
				copy.destroyQueued = false;
				return copy;
			}
			GameObject source = go ?? comp.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CopyTree(source, map);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component c = pair.Value as Component;
				if (c != null && !(c is Transform))
				{
					Remap(c, map);
				}
			}

			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;
			List<GameObject> before = new List<GameObject>();
			EngineLoop.SetInScene(clone, true);
			if (parent != null)
			{
				clone.transform.SetParent(parent, false);
			}
			else
			{
				EngineLoop.AddRoot(clone);
			}
			EngineLoop.ApplyLiveChange(clone, before);
			return go != null ? clone : map[comp];
		}

		private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, false);
			copy.layer = source.layer;
			copy.isStatic = source.isStatic;
			copy.tag = source.tag;
			copy.placeholder = source.placeholder;
			if (!source.activeSelf)
			{
				copy.SetActive(false);
			}
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component cc = (Component)c.ShallowCopy();
				cc.go = copy;
				cc.destroyed = false;
				cc.destroyQueued = false;
				MonoBehaviour mb = cc as MonoBehaviour;
				if (mb != null)
				{
					mb.awoken = false;
					mb.started = false;
					mb.callsLooked = false;
					mb.updateCall = null;
					mb.lateUpdateCall = null;
					mb.fixedUpdateCall = null;
				}
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CopyTree(child.go, map);
				Transform ct = childCopy.transform;
				ct.localPosition = child.localPosition;
				ct.localRotation = child.localRotation;
				ct.localScale = child.localScale;
				ct.AttachCopy(copy.transform);
			}
			return copy;
		}

		/// <summary>
		/// Points the fields of a copied component at the copies of the objects they referred to,
		/// and gives it its own copies of lists and arrays.
		/// </summary>
		private static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(FieldFlags))
				{
					if (f.FieldType.IsValueType || f.FieldType == typeof(string))
					{
						continue;
					}
					object value = f.GetValue(c);
					if (value == null)
					{
						continue;
					}
					Object uo = value as Object;
					if (uo != null)
					{
						Object mapped;
						if (map.TryGetValue(uo, out mapped))
						{
							f.SetValue(c, mapped);
						}
						continue;
					}
					Array arr = value as Array;
					if (arr != null && arr.Rank == 1)
					{
						Array copy = (Array)arr.Clone();
						for (int i = 0; i < copy.Length; i++)
						{
							copy.SetValue(MapItem(copy.GetValue(i), map), i);
						}
						f.SetValue(c, copy);
						continue;
					}
					// Other reference fields, such as instances of plain serializable classes or
					// dictionaries, keep pointing at the original's objects, so the original and
					// the clone share them. Unity gives a clone its own copies of serialized class
					// instances.
					Type vt = value.GetType();
					if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
					{
						IList list = (IList)Activator.CreateInstance(vt);
						foreach (object item in (IList)value)
						{
							list.Add(MapItem(item, map));
						}
						f.SetValue(c, list);
					}
				}
			}
		}

		private static object MapItem(object item, Dictionary<Object, Object> map)
		{
			Object uo = item as Object;
			Object mapped;
			if (uo != null && map.TryGetValue(uo, out mapped))
			{
				return mapped;
			}
			return item;
		}
	}
}
