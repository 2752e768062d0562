/*
 * Loads a scene description asset bundle named after the scene and applies its entries inside
 * coroutines run by the MonoBehaviour given to the constructor. LoadDataBase walks the
 * DictionaryHolder's strings in order. Prefixed entries set lightmaps, ambient light and main
 * camera settings. Any other entry is taken as the id of its own bundle, which LoadObject loads
 * and instantiates before the next entry. Instantiated objects are kept in loadObjects, so
 * RemoveAllObject can destroy them after detaching the camera. Every download uses the same
 * wait-with-one-retry loop.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Json;

/// <summary>
/// Load scenes.
/// </summary>
public class LoadScenes : LoadBase
{	
	//载入的GameObject列表
	private List<GameObject> loadObjects;
	
			// 资源的名称
		private string m_sceneName = "DancingStageJConcert";

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name='referenceMono'>
		/// Reference mono.
		/// </param>
		public LoadScenes (MonoBehaviour referenceMono, string name = "DancingStageJConcert"): base(referenceMono)
		{
			// Bundle file names and the names of instantiated objects are both derived from this
			// scene name.
			this.sceneName = name;
			this.loadObjects = new List<GameObject> ();
		}	
	
			/// <summary>
		/// 资源的名称
		/// </summary>
		/// <value>
		/// The name of the scene.
		/// </value>
		private string sceneName {
				get { return this.m_sceneName; }
				set { this.m_sceneName = value; }
		}	
		
		/// <summary>
		/// Loads the database.
		/// </summary>
		/// <returns>
		/// The database.
		/// </returns>
		public IEnumerator LoadDataBase ()
		{
				// E.g. the scene "DancingStageJConcert" reads
				// "DancingStageJConcert_database.assetbundle".
				string fileName = this.sceneName + "_database.assetbundle";	
				WWW www = new WWW (AssetsDirectory.GetPath (fileName, LoadType.States));	
				int loadCount = 0;
				var lastTime = Time.time;
				Debug.Log ("z..LoadDataBase:" + lastTime);
				// Each wait gets 10 seconds of game time; on the first timeout the request is
				// started again once, and a second timeout stops waiting; an unfinished request
				// is then skipped like a failed one.
				while (!www.isDone) {
						if (Time.time - lastTime >= 10) {
								Debug.Log ("z..is out of time");	
								if (loadCount > 0) {
										break;
								} else {
										loadCount++;
										www = new WWW (AssetsDirectory.GetPath (fileName, LoadType.States));
										lastTime = Time.time;
								}
						}
						yield return 0;
				}

				// A download error or an abandoned wait only logs a warning, and no entry is
				// applied.
				if (www.isDone && www.error == null) {
					
						// The main asset is cast to DictionaryHolder. Its strings are handled in
						// stored order, and each nested coroutine is awaited before the next
						// entry.
						DictionaryHolder dh = (DictionaryHolder)www.assetBundle.mainAsset;
						 foreach (string s in dh.content) {
								
								if (s.StartsWith ("lightmaps_")) {
										// Lightmaps load only if the number after "lightmaps_" is
										// above zero, e.g. "lightmaps_2"; the number is not used
										// further.
										if (Int32.Parse (s.Split ('_') [1]) > 0) {
												yield return this.referenceMono.StartCoroutine (loadLightmapsFromAssetbundle ());
										}
								} else if (s.StartsWith ("ambientLight_")) {
											// The entry form is ambientLight_r_g_b, and alpha is
											// left at 1 by the three-argument Color constructor.
											RenderSettings.ambientLight = new Color (float.Parse (s.Split ('_') [1], System.Globalization.CultureInfo.InvariantCulture), float.Parse (s.Split ('_') [2], System.Globalization.CultureInfo.InvariantCulture), float.Parse (s.Split ('_') [3], System.Globalization.CultureInfo.InvariantCulture));
								} else if (s.StartsWith ("cameraRotation_")) {
										// Camera entries are skipped when Camera.main finds no
										// camera tagged MainCamera.
										if (Camera.main != null) {
												// The text after '_' is a vector such as "(0.0,
												// 90.0, 0.0)", read by stringToVector3.
												Camera.main.transform.rotation = Quaternion.Euler (stringToVector3 (s.Split ('_') [1]));
										}
								} else if (s.StartsWith ("cameraPosition_")) {
										if (Camera.main != null) {
												Camera.main.transform.position = stringToVector3 (s.Split ('_') [1]);
										}
								} else if (s.StartsWith ("cameraFieldOfView_")) {
										if (Camera.main != null) {
												Camera.main.fieldOfView = float.Parse (s.Split ('_') [1], System.Globalization.CultureInfo.InvariantCulture);
										}
								} else if (s.StartsWith ("cameraBackgroundColor_")) {
										if (Camera.main != null) {
												Camera.main.backgroundColor = stringToColor (s.Split ('_') [1]);
										}
								} else if (s.StartsWith ("cameraClippingPlanes_")) {
										if (Camera.main != null) {
												Camera.main.nearClipPlane = float.Parse (s.Split ('_') [1], System.Globalization.CultureInfo.InvariantCulture);
												Camera.main.farClipPlane = float.Parse (s.Split ('_') [2], System.Globalization.CultureInfo.InvariantCulture);
										}
								} else {	
										// Any unrecognised entry is taken as a bundle id and fully
										// loaded before the loop continues.
										yield return this.referenceMono.StartCoroutine (this.LoadObject (s));
								}
						}

						// Unload(false) frees the bundle but keeps the objects already loaded from
						// it.
						www.assetBundle.Unload (false);
						www = null;
				} else {
						Debug.LogWarning (www.error);	
				}	
				
		}
		
		/// <summary>
		/// Loads the scene's lightmap bundle and installs its textures as dual lightmaps.
		/// </summary>
		private IEnumerator loadLightmapsFromAssetbundle ()
		{
				string fileName = this.sceneName + "_lightmaps.assetbundle";	
				WWW www = new WWW (AssetsDirectory.GetPath (fileName, LoadType.States));	
				int loadCount = 0;
				var lastTime = Time.time;
				Debug.Log ("z..loadLightmapsFromAssetbundle:" + lastTime);
				while (!www.isDone) {
						if (Time.time - lastTime >= 10) {
								Debug.Log ("z..is out of time");	
								if (loadCount > 0) {
										break;
								} else {
										loadCount++;
										www = new WWW (AssetsDirectory.GetPath (fileName, LoadType.States));
										lastTime = Time.time;
								}
						}
						yield return 0;
				}

				// If the download failed or timed out, the current lightmap settings stay
				// untouched.
				if (!www.isDone || !String.IsNullOrEmpty (www.error)) {
					Debug.Log ("loadLightmapsFromAssetbundle=" + www.error);
					yield break;
				}
		
				//get the Texture2D array contained by the asset
				UnityEngine.Object[] lightmaps = www.assetBundle.LoadAll (typeof(Texture2D));
		
				//loop through them and assign them to the lightmap settings as a new LightmapData
				LightmapData[] mapDatas = new LightmapData[(int)lightmaps.Length / 2];
				for (int i = 0; i < (int)lightmaps.Length / 2; i++) {
						LightmapData mapData = new LightmapData ();
						mapData.lightmapFar = (Texture2D)lightmaps [i];
						mapData.lightmapNear = (Texture2D)lightmaps [i + lightmaps.Length / 2];
						mapDatas [i] = mapData;
				}
				LightmapSettings.lightmaps = mapDatas;
				LightmapSettings.lightmapsMode = LightmapsMode.Dual;
				
				www.assetBundle.Unload (false);
				www = null;
		}
		
		/// <summary>
		/// Loads the object.
		/// </summary>
		/// <returns>
		/// The object.
		/// </returns>
		/// <param name='assetbundleID'>
		/// Assetbundle I.
		/// </param>
		private  IEnumerator LoadObject (string assetbundleID)
		{  
				// Loads the bundle named by the id, then the GameObject asset of the same name
				// inside it.
				string fileName = assetbundleID + ".assetbundle";
		
				WWW www = new WWW (AssetsDirectory.GetPath (fileName, LoadType.States));
				
				int loadCount = 0;
				var lastTime = Time.time;
				Debug.Log ("z..lLoadObject:" + lastTime);
				while (!www.isDone) {
						if (Time.time - lastTime >= 10) {
								Debug.Log ("z..is out of time");	
								if (loadCount > 0) {
										break;
								} else {
										loadCount++;
										www = new WWW (AssetsDirectory.GetPath (fileName, LoadType.States));
										lastTime = Time.time;
								}
						}
						yield return 0;
				}
				if (!www.isDone || !String.IsNullOrEmpty (www.error)) {
					Debug.Log ("LoadObject=" + www.error);
					yield break;
				}
				
				// The request is yielded so the asset is ready before Instantiate.
				AssetBundleRequest request = www.assetBundle.LoadAsync (assetbundleID, typeof(GameObject));		
				yield return request;

				GameObject temGameObject = (GameObject)UnityEngine.Object.Instantiate (request.asset);
				this.loadObjects.Add (temGameObject);
				// This strips the scene name plus one separator, e.g.
				// "DancingStageJConcert_Camera_Anim01" becomes "Camera_Anim01". An id shorter than
				// the scene name plus one throws.
				temGameObject.name = assetbundleID.Substring (this.sceneName.Length + 1);
		
		
				// A Camera_Anim object becomes the main camera's parent, with the camera reset to
				// its origin and turned 270 degrees about Y, so the animation moves it.
				if (temGameObject.name.StartsWith ("Camera_Anim")) {
						Camera.main.transform.parent = temGameObject.transform;		
						Camera.main.transform.localPosition = Vector3.zero;
						Camera.main.transform.localRotation = Quaternion.Euler (new Vector3 (0, 270, 0));
				
				}
				
				www.assetBundle.Unload (false);
		}	

		/// <summary>
		/// 删除场景中的所有物体.
		/// </summary>
		public void RemoveAllObject ()
		{
				// Detaching first keeps the main camera from being destroyed along with an
				// animated parent.
				Camera.main.transform.parent = null;
				foreach (GameObject go in this.loadObjects) {
						UnityEngine.Object.Destroy (go);
				}
				this.loadObjects.Clear ();
		}
		
		/// <summary>
		/// The string to vector3.
		/// </summary>
		/// <returns>
		/// The vector3.
		/// </returns>
		/// <param name='vectorString'>
		/// Vector string.
		/// </param>
		private Vector3 stringToVector3 (string vectorString)
		{
				// Splitting on ',', '(', ' ' and ')' leaves empty entries, e.g. "(1.0, 2.0, 3.0)"
				// gives "", "1.0", "", "2.0", "", "3.0", "". The numbers therefore sit at indexes
				// 1, 3 and 5, which needs exactly ", " between them.
				string[] splitString = vectorString.Split (',', '(', ' ', ')');

				return new Vector3 (float.Parse (splitString [1], System.Globalization.CultureInfo.InvariantCulture), float.Parse (splitString [3], System.Globalization.CultureInfo.InvariantCulture), float.Parse (splitString [5], System.Globalization.CultureInfo.InvariantCulture));
	
		}
			

		/// <summary>
		/// Strings to color.
		/// </summary>
		/// <returns>
		/// The to color.
		/// </returns>
		/// <param name='colorString'>
		/// Color string.
		/// </param>
		private Color stringToColor (string colorString)
		{
				// The layout is the same with four numbers, e.g. "RGBA(0.1, 0.2, 0.3, 1.0)" puts
				// r, g, b and a at indexes 1, 3, 5 and 7.
				string[] splitString = colorString.Split (',', '(', ' ', ')');
		
				return new Color (float.Parse (splitString [1], System.Globalization.CultureInfo.InvariantCulture), float.Parse (splitString [3], System.Globalization.CultureInfo.InvariantCulture), float.Parse (splitString [5], System.Globalization.CultureInfo.InvariantCulture), float.Parse (splitString [7], System.Globalization.CultureInfo.InvariantCulture));
	
		}
	
}
