// Stand-in for the UFPS (VisionPunk) helpers: vp_Spring, vp_SmoothRandom, vp_ComponentPreset.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

// A damped spring: each FixedUpdate pulls State toward RestState and writes it to the transform.
public class vp_Spring
{
	public enum TransformType { Position, PositionAdditive, RotationAdditive }

	public Vector3 State = Vector3.zero;
	public Vector3 RestState = Vector3.zero;
	public Vector3 Stiffness = new Vector3(0.5f, 0.5f, 0.5f);
	public Vector3 Damping = new Vector3(0.75f, 0.75f, 0.75f);
	public Vector3 MinState = new Vector3(-10000f, -10000f, -10000f);
	public float MinVelocity = 0.0000001f;

	Transform m_Transform;
	TransformType m_Type;
	Vector3 m_Velocity = Vector3.zero;

	public vp_Spring(Transform transform, TransformType type)
	{
		m_Transform = transform;
		m_Type = type;
	}

	public void FixedUpdate()
	{
		if (State != RestState)
		{
			m_Velocity += Vector3.Scale(RestState - State, Stiffness);
			m_Velocity = Vector3.Scale(m_Velocity, Damping);
			if (m_Velocity.sqrMagnitude > MinVelocity * MinVelocity)
				Move();
			else
			{
				m_Velocity = Vector3.zero;
				State = RestState;
			}
		}
		if (m_Type == TransformType.Position)
			m_Transform.localPosition = State;
		else if (m_Type == TransformType.PositionAdditive)
			m_Transform.localPosition += State;
		else
			m_Transform.localEulerAngles += State;
	}

	public void AddForce(Vector3 force)
	{
		m_Velocity += force;
		Move();
	}

	public void AddForce(float x, float y, float z)
	{
		AddForce(new Vector3(x, y, z));
	}

	public void Stop()
	{
		m_Velocity = Vector3.zero;
	}

	void Move()
	{
		State += m_Velocity;
		State = new Vector3(Mathf.Max(State.x, MinState.x), Mathf.Max(State.y, MinState.y), Mathf.Max(State.z, MinState.z));
	}
}

public static class vp_SmoothRandom
{
	// The change over the last step (Time.deltaTime) of smooth noise in -1..1 on each axis moving
	// with Time.time * speed: centred on zero and small per step, so the callers, which add it as a
	// force each step, move their springs along the noise.
	public static Vector3 GetVector3Centered(float speed)
	{
		float t = Time.time * speed, last = (Time.time - Time.deltaTime) * speed;
		return new Vector3(Noise(t, 0f) - Noise(last, 0f), Noise(t, 11.3f) - Noise(last, 11.3f), Noise(t, 27.7f) - Noise(last, 27.7f));
	}

	static float Noise(float t, float offset)
	{
		return (Mathf.Sin(t * 1.3f + offset) + 0.5f * Mathf.Sin(t * 2.9f + offset * 1.7f)) / 1.5f;
	}
}

public static class vp_ComponentPreset
{
	// Reads a TextAsset registered in Resources ("Field = value" lines, vectors as numbers separated
	// by spaces or commas) into the component's public fields. Returns false when there is none.
	public static bool LoadFromResources(Component component, string path)
	{
		TextAsset asset = Resources.Load(path) as TextAsset;
		if (asset == null) return false;
		foreach (string line in asset.text.Split('\n'))
		{
			int eq = line.IndexOf('=');
			if (eq < 0 || line.TrimStart().StartsWith("#")) continue;
			FieldInfo field = component.GetType().GetField(line.Substring(0, eq).Trim(), BindingFlags.Public | BindingFlags.Instance);
			if (field == null) continue;
			field.SetValue(component, Parse(field.FieldType, line.Substring(eq + 1).Trim()));
		}
		return true;
	}

	static object Parse(Type type, string value)
	{
		if (type == typeof(string)) return value;
		if (type == typeof(bool)) return bool.Parse(value);
		if (type == typeof(int)) return int.Parse(value, CultureInfo.InvariantCulture);
		string[] parts = value.Trim('(', ')').Split(new char[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		float[] f = Array.ConvertAll(parts, s => float.Parse(s, CultureInfo.InvariantCulture));
		if (type == typeof(Vector2)) return new Vector2(f[0], f[1]);
		if (type == typeof(Vector3)) return new Vector3(f[0], f[1], f[2]);
		if (type == typeof(Vector4)) return new Vector4(f[0], f[1], f[2], f[3]);
		return f[0];
	}
}
