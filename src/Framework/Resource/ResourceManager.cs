using UnityEngine;
using System;

namespace Framework.Resource
{
	/// <summary>
	/// This is the manage for loading resources. You can load prefab, text, sprite and so on here.
	/// </summary>
	public class ResourceManager
	{
		public ResourceManager()
		{
		}

		/// <summary>
		/// Loads the window.
		/// </summary>
		/// <returns>The window.</returns>
		public GameObject LoadWindow( string name )
		{
			// Setting parent keeps world position, so local position and scale are reset again
			// under the new parent.
			GameObject go = this.LoadPrefab( "UIWindows/" + name );
			go.transform.parent = Game.Config._Windows;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			return go;
		}

		/// <summary>
		/// Loads the widget.
		/// </summary>
		/// <returns>The widget.</returns>
		/// <param name="name">Name.</param>
		public GameObject LoadWidget( string name )
		{
			GameObject go = this.LoadPrefab( "UIWidgets/" + name );
			go.transform.parent = Game.Config._Widgets;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			return go;
		}

		/// <summary>
		/// Loads the effect.
		/// </summary>
		/// <returns>The effect.</returns>
		/// <param name="name">Name.</param>
		public GameObject LoadEffect( string name )
		{
			GameObject go;
			Transform sampleFolder = Game.Config._EffectSamples;
			// A matching child under _EffectSamples is cloned first; only when none is found is
			// the Resources prefab loaded.
			Transform sample = sampleFolder.FindChild( name );
			if ( sample != null )
			{
				go = ( GameObject.Instantiate( sample.gameObject ) ) as GameObject;
				// The clone copies the sample's active state, so it is switched on explicitly.
				go.SetActive( true );
				return go;
			}

			return this.LoadPrefab( "BallGame/Effect/" + name );
		}

		/// <summary>
		/// Loads the prefab.
		/// </summary>
		/// <returns>The prefab.</returns>
		/// <param name="name">Name.</param>
		public GameObject LoadPrefab( string name )
		{
			// A path that loads nothing passes null to Instantiate, which throws; name must exist
			// under a Resources folder.
			GameObject go = ( GameObject.Instantiate( Resources.Load( name ) ) ) as GameObject;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			return go;
		}

		/// <summary>
		/// 加载游戏配置表文件内容：同步加载。
		/// </summary>
		/// <returns>The text sync.</returns>
		/// <param name="path">Path.</param>
		public string LoadTextSync( string path )
		{
			// A null or empty path returns an empty string without touching Resources.
			if ( string.IsNullOrEmpty( path ) )
			{
				return string.Empty;
			}
			TextAsset txt = Resources.Load( path ) as TextAsset;

			return txt.text;
		}

		/// <summary>
		/// Loads the texture.
		/// </summary>
		/// <returns>The texture.</returns>
		/// <param name="path">Path.</param>
		public Texture LoadTexture( string path )
		{
			// Returns null when nothing is found or the asset is not a Texture.
			return Resources.Load( path ) as Texture;
		}

		/// <summary>
		/// Loads the sound.
		/// </summary>
		/// <returns>The sound.</returns>
		/// <param name="name">Name.</param>
		public GameObject LoadSound( string name )
		{
			UnityEngine.Object sound = Resources.Load( "Sounds/" + name );
			// Unlike LoadPrefab, a missing sound yields null rather than an exception.
			if ( sound == null )
			{
				return null;
			}
			GameObject go = ( GameObject.Instantiate( sound ) ) as GameObject;
			// Replaces Unity's "(Clone)" suffix so the instance can be found by the requested
			// name.
			go.name = name;
			return go;
		}
	}
}
