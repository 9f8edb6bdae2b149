using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Calleza
{
	/// <summary>
	/// Stores all of the content needed for a specific level.  This is different
	/// from the ContentManager in that most resources here can be unloaded and are
	/// included in a dictionary because you are only concerned with clearing textures
	/// so much memory is conserved.
	/// </summary>
	public partial class LevelContentManager : ContentManager
	{
		#region Collections
		Dictionary<string, Texture2D> m_textures = new Dictionary<string, Texture2D>();
		Dictionary<string, SpriteFont> m_spriteFonts = new Dictionary<string, SpriteFont>();
		Dictionary<string, Song> m_songs = new Dictionary<string, Song>();
		#endregion

		#region LoadContent

		public LevelContentManager(IServiceProvider serviceProvider)
			: base(serviceProvider)
		{

		}

		public LevelContentManager(IServiceProvider serviceProvider, string rootDirectory)
			: base(serviceProvider, rootDirectory)
		{
			RootDirectory = rootDirectory;
		}

		/// <summary>
		/// Loads and stores a texture so that it can be unloaded
		/// later
		/// </summary>
		public Texture2D LoadTexture(string assetName)
		{
			// Load caches by name, so repeated names return the same texture and the dictionary
			// keeps the first entry.
			Texture2D content = Load<Texture2D>(assetName);
			if (!m_textures.ContainsKey(assetName))
			{
				m_textures.Add(assetName, content);
			}
			return content;
		}

		public SpriteFont LoadFont(string assetName)
		{
			SpriteFont content = Load<SpriteFont>(assetName);
			if (!m_spriteFonts.ContainsKey(assetName))
			{
				m_spriteFonts.Add(assetName, content);
			}
			return content;
		}

		public Song LoadSong(string assetName)
		{
			Song content = Load<Song>(assetName);
			if (!m_songs.ContainsKey(assetName))
			{
				m_songs.Add(assetName, content);
			}
			return content;
		}
		#endregion

		#region Asset Reloading
		/// <summary>
		/// Reloads all existing assets
		/// </summary>
		public void ReloadAssets()
		{
			foreach (KeyValuePair<string, Texture2D> pair in m_textures)
			{
				if (pair.Value != null)
				{
					ReloadAsset<Texture2D>(pair.Key, pair.Value);
				}
			}

			foreach (KeyValuePair<string, SpriteFont> pair in m_spriteFonts)
			{
				if (pair.Value != null)
				{
					ReloadAsset<SpriteFont>(pair.Key, pair.Value);
				}
			}

			foreach (KeyValuePair<string, Song> pair in m_songs)
			{
				if (pair.Value != null)
				{
					ReloadAsset<Song>(pair.Key, pair.Value);
				}
			}
		}

		/// <summary>
		/// This is a simple, reloading hook to reload textures
		/// </summary>
		protected override void ReloadGraphicsAssets()
		{
			base.ReloadGraphicsAssets();

			foreach (KeyValuePair<string, Texture2D> pair in m_textures)
			{
				if (pair.Value != null)
				{
					ReloadAsset<Texture2D>(pair.Key, pair.Value);
				}
			}
		}
		#endregion
	}
}
