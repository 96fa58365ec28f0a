/*
 * Renders single character parts as icons and keeps finished textures in a bounded dictionary.
 * MakeTexture checks the cache first: a hit is served at once and its callback is called, while a
 * miss goes to the base queue. The queue's coroutine calls PlaceItem to load the part's mesh and
 * materials onto the pivots, then calls CacheTexture after rendering. Keys combine the part name
 * with the texture size, so the same part at two sizes is stored twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
	[ExecuteInEditMode]
	public class CharacterItemRenderer : ItemRenderer<CharacterItemRenderer>
	{
		private struct IconRequest
		{
			public RawImage image;

			public CharacterPartInfo info;
		}

		[SerializeField]
		private Transform _positionPivot;

		[SerializeField]
		private Transform _rotationPivot;

		[SerializeField]
		private MeshFilter _meshFilter;

		[SerializeField]
		private MeshRenderer _meshRenderer;

		[SerializeField]
		private int _cacheSize;

		[Header("Editor")]
		[SerializeField]
		private CharacterPartInfo _testPart;

		[SerializeField]
		private Material _testMaterial;

		[SerializeField]
		private RawImage _resultImage;

		private bool working;

		[SerializeField]
		private int _textureWidth = 256;

		[SerializeField]
		private int _textureHeight = 256;

		private Queue<IconRequest> requests = new Queue<IconRequest>();

		private Dictionary<string, Texture2D> _cache = new Dictionary<string, Texture2D>();

		public Transform positionPivot
		{
			get
			{
				return _positionPivot;
			}
		}

		public Transform rotationPivot
		{
			get
			{
				return _rotationPivot;
			}
		}

		public MeshFilter meshFilter
		{
			get
			{
				return _meshFilter;
			}
		}

		public MeshRenderer meshRenderer
		{
			get
			{
				return _meshRenderer;
			}
		}

		public CharacterPartInfo testPart
		{
			get
			{
				return _testPart;
			}
		}

		public Material testMaterial
		{
			get
			{
				return _testMaterial;
			}
		}

		protected override CharacterItemRenderer GetThis()
		{
			return this;
		}

		protected override void Clear()
		{
		}

		protected override void MakeTexture(RawImage image, object item, int width, int height, int depthBuffer, Action onRendered)
		{
			// A hit never enters the render queue, so onRendered runs before this method returns.
			Texture2D fromCache = GetFromCache(item, width, height);
			if (fromCache != null)
			{
				image.texture = fromCache;
				image.enabled = true;
				CommonUtils.SafeInvoke(onRendered);
			}
			else
			{
				base.MakeTexture(image, item, width, height, depthBuffer, onRendered);
			}
		}

		protected override void PlaceItem(object item)
		{
			CharacterPartInfo characterPartInfo = item as CharacterPartInfo;
			// Items that are not CharacterPartInfo place nothing, and because Clear is empty the
			// previous mesh stays in place.
			if (characterPartInfo == null)
			{
				return;
			}
			CharacterPartRender characterPartRender = characterPartInfo.LoadRender();
			// Pivots are reset on every call so one part's offsets do not carry over to the next;
			// the render's own offsets are applied to the mesh transform instead.
			_positionPivot.localPosition = Vector3.zero;
			_rotationPivot.localRotation = Quaternion.identity;
			_meshFilter.mesh = characterPartRender.mesh;
			_meshRenderer.sharedMaterials = characterPartRender.materials;
			_meshFilter.transform.localPosition = characterPartRender.renderPositionOffset;
			_meshFilter.transform.localRotation = Quaternion.Euler(characterPartRender.renderRotationOffset);
		}

		public void RenderPartIcon(RawImage image, CharacterPartInfo info)
		{
			MakeTexture(image, info);
		}

		protected override void CacheTexture(object item, int width, int height, Texture2D renderedTexture)
		{
			base.CacheTexture(item, width, height, renderedTexture);
			// Eviction removes whichever key the dictionary enumerates first, keeping the count at
			// most _cacheSize: with a size of 3 and a full cache, one entry goes, leaving 2, and
			// the new one makes 3. A size of zero still keeps one texture.
			if (_cache.Count > 0 && _cache.Count >= _cacheSize)
			{
				_cache.Remove(_cache.FirstOrDefault().Key);
			}
			string key = MakeId(item as CharacterPartInfo, width, height);
			if (!string.IsNullOrEmpty(key))
			{
				_cache.AddOrSet(key, renderedTexture);
			}
		}

		protected override Texture2D GetFromCache(object item, int width, int height)
		{
			string key = MakeId(item as CharacterPartInfo, width, height);
			if (key != null && _cache.ContainsKey(key))
			{
				return _cache[key];
			}
			return null;
		}

		private string MakeId(CharacterPartInfo partInfo, int width, int height)
		{
			if (partInfo == null)
			{
				return null;
			}
			// A part named "boots" at 128 by 128 gives "boots_128x128"; a null part gives null,
			// which skips both caching and lookup.
			return string.Format("{0}_{1}x{2}", partInfo.name, width, height);
		}
	}
}
