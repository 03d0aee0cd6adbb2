// Stand-in for the Unity engine: orthographic cameras, box colliders, rays and layers (the game is 2D: z is left out).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		// Half the view height in world units: by default one world unit a pixel.
		public float orthographicSize = Screen.height / 2f;

		// The first active camera.
		public static Camera main
		{
			get
			{
				foreach (GameObject o in Engine.objects)
				{
					Camera c = o.destroyed ? null : o.GetComponent<Camera>();
					if (c != null && c.enabled && o.activeInHierarchy) return c;
				}
				return null;
			}
		}

		Rect PixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }

		public float aspect { get { Rect r = PixelRect; return r.width / r.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect r = PixelRect;
			float unit = 2 * orthographicSize / r.height;
			Vector3 pos = transform.position;
			return new Vector3(pos.x + (p.x - r.x - r.width / 2) * unit, pos.y + (p.y - r.y - r.height / 2) * unit, pos.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Rect r = PixelRect;
			float unit = 2 * orthographicSize / r.height;
			Vector3 pos = transform.position;
			return new Vector3(r.x + r.width / 2 + (w.x - pos.x) / unit, r.y + r.height / 2 + (w.y - pos.y) / unit, w.z - pos.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, 0, 1));
		}
	}

	public class Collider : Behaviour
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public bool isTrigger;

		// The box in world space (x, y, width, height), through the object's position and scale.
		internal Rect WorldRect()
		{
			Vector3 s = transform.lossyScale;
			Vector3 c = transform.position + Vector3.Scale(s, center);
			float w = System.Math.Abs(size.x * s.x), h = System.Math.Abs(size.y * s.y);
			return new Rect(c.x - w / 2, c.y - h / 2, w, h);
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public static class LayerMask
	{
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
			case "Default": return 0;
			case "UI": return 5;
			default: return -1;
			}
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray)
		{
			RaycastHit hit;
			return Raycast(ray, out hit);
		}

		// The ray runs along z, so it meets the colliders whose box holds its x and y; the nearest is hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float nearest = float.MaxValue;
			foreach (Collider c in Engine.Colliders())
			{
				Rect r = c.WorldRect();
				float z = c.transform.position.z + c.center.z;
				if (ray.origin.x >= r.x && ray.origin.x <= r.x + r.width && ray.origin.y >= r.y && ray.origin.y <= r.y + r.height && z < nearest)
				{
					nearest = z;
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider != null;
		}
	}
}
