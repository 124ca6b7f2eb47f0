// Stand-in for Unity's prefab assets: a .prefab file under Resources in a plain text format of
// the stand-in's own, read by Resources.Load into a GameObject asset that nothing of runs until it
// is instantiated. One object a line: its path from the root ("." is the root, named after the
// file), `active=false` if it starts inactive, then each component's type followed by its fields
// as name=value; a value naming a path points the field at that object or its component.
// Lines starting with # are comments.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Prefab
    {
        internal static GameObject Load(string file)
        {
            var objects = new Dictionary<string, GameObject>();
            var fields = new List<(Component component, string name, string value)>();
            Engine.loadingAsset = true;
            try
            {
                foreach (string line in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith('#')))
                {
                    string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
                    string path = words[0];
                    var gameObject = new GameObject(path == "." ? Path.GetFileNameWithoutExtension(file) : path.Split('/').Last());
                    if (path != ".") gameObject.transform.SetParentRaw(objects[path.Contains('/') ? path.Substring(0, path.LastIndexOf('/')) : "."].transform);
                    objects[path] = gameObject;
                    Component component = null;
                    foreach (string word in words.Skip(1))
                    {
                        string[] pair = word.Split('=', 2);
                        if (pair.Length == 1) component = gameObject.AddComponent(System.AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(word)).First(t => t != null));
                        else if (component is null) gameObject.SetActive(bool.Parse(pair[1]));
                        else fields.Add((component, pair[0], pair[1]));
                    }
                }
            }
            finally
            {
                Engine.loadingAsset = false;
            }
            foreach (var (component, name, value) in fields)
            {
                FieldInfo field = component.GetType().GetField(name);
                System.Type type = field.FieldType;
                field.SetValue(component, !typeof(Object).IsAssignableFrom(type) ? Engine.Convert(value, type)
                    : type == typeof(GameObject) ? objects[value] : objects[value].GetComponent(type));
            }
            return objects["."];
        }
    }
}
