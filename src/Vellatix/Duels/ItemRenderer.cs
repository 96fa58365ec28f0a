/*
 * Base for singleton renderers that turn an item into a texture shown in a RawImage. Requests are
 * queued and handled one at a time by a single coroutine. It clears the scene, waits for
 * isCleaned, lets the subclass place the item, waits a frame, renders the normally disabled camera
 * into a temporary render texture and copies that into a new Texture2D. Subclasses supply
 * PlaceItem and Clear, and may override GetFromCache, CacheTexture and isCleaned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
	public abstract class ItemRenderer<T> : Singleton<T>
	{
		private struct IconRequest
		{
			public RawImage image;

			public object item;

			public int width;

			public int height;

			public int depthBuffer;

			public Action onRendered;
		}

		[SerializeField]
		protected Camera _camera;

		[SerializeField]
		protected Light light;

		[SerializeField]
		protected int defaultImageWidth = 256;

		[SerializeField]
		protected int defaultImageHeight = 256;

		[SerializeField]
		protected int defaultDepthBuffer = 16;

		private bool _working;

		private Queue<IconRequest> _requests = new Queue<IconRequest>();

		private HashSet<Texture> _rendered = new HashSet<Texture>();

		public Camera camera
		{
			get
			{
				return _camera;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			// Camera and light stay off except during a render, so nothing draws outside the
			// explicit camera.Render call.
			camera.enabled = false;
			light.enabled = false;
		}

		protected void MakeTexture(RawImage image, object item)
		{
			MakeTexture(image, item, null);
		}

		protected void MakeTexture(RawImage image, object item, Action onRendered)
		{
			MakeTexture(image, item, defaultImageWidth, defaultImageHeight, defaultDepthBuffer, onRendered);
		}

		protected void MakeTexture(RawImage image, object item, int width, int height, Action onRendered)
		{
			MakeTexture(image, item, width, height, defaultDepthBuffer, onRendered);
		}

		protected virtual void MakeTexture(RawImage image, object item, int width, int height, int depthBuffer, Action onRendered)
		{
			_requests.Enqueue(new IconRequest
			{
				image = image,
				item = item,
				width = width,
				height = height,
				depthBuffer = depthBuffer,
				onRendered = onRendered
			});
			// StartCoroutine runs up to the first yield at once, which sets _working, so later
			// requests just join the queue.
			if (!_working)
			{
				StartCoroutine(C_MakeTexture());
			}
		}

		private IEnumerator C_MakeTexture()
		{
			while (_requests.Count > 0)
			{
				_working = true;
				Clear();
				IconRequest request = _requests.Dequeue();
				RenderTexture rt = RenderTexture.GetTemporary(request.width, request.height, request.depthBuffer);
				// Null items are dropped without their callback being called.
				if (request.item == null)
				{
					RenderTexture.ReleaseTemporary(rt);
					continue;
				}
				Texture2D existed = GetFromCache(request.item, request.width, request.height);
				if (existed != null && request.image != null)
				{
					request.image.texture = existed;
					request.image.enabled = true;
					CommonUtils.SafeInvoke(request.onRendered);
				}
				camera.enabled = true;
				while (!isCleaned)
				{
					yield return 0;
				}
				PlaceItem(request.item);
				yield return 0;
				camera.targetTexture = rt;
				// ReadPixels copies from RenderTexture.active, so the target must be made active
				// before it.
				RenderTexture.active = rt;
				light.enabled = true;
				camera.Render();
				Texture2D cameraImage = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
				cameraImage.ReadPixels(new Rect(0f, 0f, rt.width, rt.height), 0, 0);
				cameraImage.wrapMode = TextureWrapMode.Clamp;
				cameraImage.Apply(false);
				if (request.image)
				{
					// A texture is destroyed only if this renderer made it and did not hand it to
					// a cache, so cached textures survive being replaced on an image.
					if (_rendered.Remove(request.image.texture))
					{
						Destroy(request.image.texture);
					}
					request.image.texture = cameraImage;
					request.image.enabled = true;
				}
				CacheTexture(request.item, request.width, request.height, cameraImage);
				// Textures kept by the subclass cache are not tracked; every other one is recorded
				// for later destruction.
				if (GetFromCache(request.item, request.width, request.height) != cameraImage)
				{
					_rendered.Add(cameraImage);
				}
				RenderTexture.active = null;
				camera.targetTexture = null;
				RenderTexture.ReleaseTemporary(rt);
				light.enabled = false;
				camera.enabled = false;
				CommonUtils.SafeInvoke(request.onRendered);
			}
			// Ending the loop clears _working so that the next MakeTexture starts a fresh
			// coroutine.
			_working = false;
			camera.enabled = false;
			light.enabled = false;
		}

		protected virtual void CacheTexture(object item, int width, int height, Texture2D renderedTexture)
		{
		}

		protected virtual Texture2D GetFromCache(object item, int width, int height)
		{
			return null;
		}

		public virtual bool isCleaned
		{
			get
			{
				return true;
			}
		}

		protected abstract void PlaceItem(object item);

		protected abstract void Clear();
	}
}
