/*
 * Stands in for UnityEngine.Renderer, MeshRenderer, Material, Shader, Texture, Light and Projector:
 * drawing. Nothing is drawn; a renderer is visible while an enabled camera's view holds its bounds
 * (no mesh here: the point at its transform, as the engine's bounds of a renderer without one);
 * materials keep the properties set on them.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            _properties = new Dictionary<string, object>(source._properties);
        }

        public Shader shader { get; private set; }

        public bool HasProperty(string propertyName)
        {
            return _properties.ContainsKey(propertyName);
        }

        public Color GetColor(string propertyName)
        {
            object value;
            return _properties.TryGetValue(propertyName, out value) && value is Color ? (Color)value : new Color(0f, 0f, 0f, 0f);
        }

        public void SetColor(string propertyName, Color color)
        {
            _properties[propertyName] = color;
        }

        public void SetFloat(string propertyName, float value)
        {
            _properties[propertyName] = value;
        }

        public void SetVector(string propertyName, Vector4 vector)
        {
            _properties[propertyName] = vector;
        }

        /// <summary>
        /// Kept beside the texture property, under its name with "_ST" as the engine's shaders do.
        /// </summary>
        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            _properties[propertyName + "_ST"] = offset;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            object value;
            return _properties.TryGetValue(propertyName + "_ST", out value) ? (Vector2)value : Vector2.zero;
        }
    }

    /// <summary>
    /// The materials it is given are shared; reading materials or material first gives the
    /// renderer its own copies, as the engine does.
    /// </summary>
    public class Renderer : Component
    {
        Material[] _materials = new Material[0];
        bool _ownCopies;

        public Renderer()
        {
            enabled = true;
        }

        public bool enabled { get; set; }

        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy)
                    return false;
                foreach (Camera camera in Camera.allCameras)
                    if (camera.InView(transform.position))
                        return true;
                return false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_materials.Clone(); }
            set
            {
                _materials = (Material[])value.Clone();
                _ownCopies = false;
            }
        }

        public Material sharedMaterial
        {
            get { return _materials.Length == 0 ? null : _materials[0]; }
        }

        public Material[] materials
        {
            get
            {
                if (!_ownCopies)
                {
                    Material[] copies = new Material[_materials.Length];
                    for (int i = 0; i < copies.Length; i++)
                        copies[i] = _materials[i] == null ? null : new Material(_materials[i]);
                    _materials = copies;
                    _ownCopies = true;
                }
                return (Material[])_materials.Clone();
            }
        }

        public Material material
        {
            get
            {
                Material[] own = materials;
                return own.Length == 0 ? null : own[0];
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Light : Behaviour
    {
    }

    public class Projector : Behaviour
    {
        public int ignoreLayers { get; set; }
    }
}
