/*
 * Holds fog, ambient light, halo, flare and skybox values as serialized fields, with no behaviour
 * of its own.
 */
using UnityEngine;

public class RenderSettingsSerialized : MonoBehaviour
{

	public bool fog;
	public Color fogColor;
	public float fogDensity;
	public float fogStartDistance;
	public float fogEndDistance;
	public FogMode fogMode;
	public Color ambientLight;
	public float haloStrength;
	public float flareStrength;
	public Material skybox;
}
