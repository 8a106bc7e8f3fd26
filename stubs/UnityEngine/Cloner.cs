// Stand-in for Unity's Object.Instantiate (UnityEngine): clones a hierarchy and points its inner references at the clones.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject;
            if (src == null && original is Component)
            {
                src = ((Component)(Object)original).go;
            }
            if (src == null)
            {
                Object asset = original.ShallowCopy();
                asset.name = original.name + "(Clone)";
                return (T)asset;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> made = new List<GameObject>();
            GameObject root = Build(src, map, made);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                Component from = pair.Key as Component;
                if (from != null && !(from is Transform))
                {
                    Serialization.CopyFields(from, pair.Value, map, 0);
                    Serialization.ApplyDefaults(pair.Value, 0);
                }
            }

            root.name = src.name + "(Clone)";
            Transform rt = root.tr;
            if (position.HasValue)
            {
                rt.position = position.Value;
                rt.rotation = rotation.Value;
            }
            else
            {
                rt.position = src.tr.position;
                rt.rotation = src.tr.rotation;
            }

            foreach (GameObject g in made)
            {
                g.isTemplate = false;
                Engine.objects.Add(g);
                Engine.components.AddRange(g.comps);
            }
            Engine.RefreshTree(root);
            Object result;
            return (T)(map.TryGetValue(original, out result) ? result : root);
        }

        /// <summary>
        /// New objects and fresh components (constructors run) mirroring src, not yet in the scene.
        /// </summary>
        static GameObject Build(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
        {
            GameObject g = new GameObject(src.name, true);
            made.Add(g);
            map[src] = g;
            map[src.tr] = g.tr;
            g.layer = src.layer;
            g.selfActive = src.selfActive;
            g.tr.lp = src.tr.lp;
            g.tr.lr = src.tr.lr;
            g.tr.ls = src.tr.ls;
            foreach (Component c in src.comps)
            {
                if (c is Transform || c.isDead)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = g;
                copy.msgs = Messages.For(c.GetType());
                g.comps.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.tr.children)
            {
                if (child.go.isDead)
                {
                    continue;
                }
                GameObject gc = Build(child.go, map, made);
                gc.tr.parentTr = g.tr;
                g.tr.children.Add(gc.tr);
            }
            return g;
        }
    }
}
