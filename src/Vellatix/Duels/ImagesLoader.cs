/*
 * Downloads textures by URL one at a time and caches them in memory. RequestTexture answers at
 * once from the cache, parks the request when the same URL is already downloading, or else queues
 * it and starts the download coroutine if none is running. The coroutine marks each URL as in
 * flight, fetches it with UnityWebRequestTexture, and on success calls the requester and caches
 * the texture. Update then hands cached textures to parked requests. GetRandomUrl gives each key a
 * fixed placeholder image URL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace Vellatix.Duels
{
  public class ImagesLoader : Singleton<ImagesLoader>
  {
    public class Request
    {
      public string url;
      public Action<Texture> callback;
    }

    private Queue<ImagesLoader.Request> _queueToDownload;
    private List<ImagesLoader.Request> _listToWait;
    /// <summary>
    /// True while C_GetTextures runs, so at most one download loop exists.
    /// </summary>
    private bool _working;
    /// <summary>
    /// A null value means the URL is downloading now; a missing key means it was never fetched or
    /// its download failed.
    /// </summary>
    private Dictionary<string, Texture> _cached;
    private Dictionary<string, string> _randomUrls;

    protected override ImagesLoader GetThis()
    {
      return this;
    }

    public void RequestTexture(string url, Action<Texture> callback)
    {
      if (_queueToDownload == null)
      {
        _queueToDownload = new Queue<ImagesLoader.Request>();
      }

      if (_listToWait == null)
      {
        _listToWait = new List<ImagesLoader.Request>();
      }

      if (_cached == null)
      {
        _cached = new Dictionary<string, Texture>();
      }

      if (_cached.ContainsKey(url) && _cached[url] != null)
      {
        CommonUtils.SafeInvoke(callback, _cached[url]);
        return;
      }

      if (_cached.ContainsKey(url) && _cached[url] == null)
      {
        // Same URL already in flight: wait for it instead of downloading it twice.
        _listToWait.Add(new Request() { url = url, callback = callback });
        return;
      }

      _queueToDownload.Enqueue(new Request() { url = url, callback = callback });

      if (!_working)
      {
        // StartCoroutine runs up to the first yield right away, so the URL is marked in flight
        // before this call returns.
        StartCoroutine(C_GetTextures());
      }
    }

    private IEnumerator C_GetTextures()
    {
      _working = true;

      while (_queueToDownload.Count > 0)
      {
        Request request = _queueToDownload.Dequeue();

        // A null entry marks the URL as in flight for later requests.
        _cached.AddOrSet(request.url, null);

        UnityWebRequest webRequest = UnityWebRequestTexture.GetTexture(request.url);
        yield return webRequest.Send();

        if (webRequest.isNetworkError)
        {
          // Removing the entry lets a later request download the URL again.
          _cached.Remove(request.url);
          Debug.LogError(webRequest.error, this);
        }
        else
        {
          CommonUtils.SafeInvoke(request.callback, ((DownloadHandlerTexture)webRequest.downloadHandler).texture);
          _cached.AddOrSet(request.url, ((DownloadHandlerTexture)webRequest.downloadHandler).texture);
        }
      }

      _working = false;
    }

    private void Update()
    {
      if (_queueToDownload != null && _listToWait != null && _cached != null)
      {
        // Matches are copied into an array first, so _listToWait can be changed while they are
        // delivered.
        Request[] requests = _listToWait.Where<ImagesLoader.Request>(r => _cached.ContainsKey(r.url) && _cached[r.url] != null).ToArray<ImagesLoader.Request>();
        ArrayUtils.ForEach(requests, r =>
        {
          _listToWait.Remove(r);
          CommonUtils.SafeInvoke(r.callback, _cached[r.url]);
        });
      }
    }

    public string GetRandomUrl(string key)
    {
      if (_randomUrls == null)
      {
        _randomUrls = new Dictionary<string, string>();
      }

      if (!_randomUrls.ContainsKey(key))
      {
        // Each key gets a square size picked once from 100 to 179 and keeps that URL on later
        // calls.
        _randomUrls.AddOrSet(key, string.Format("http://lorempixel.com/{0}/{0}/", UnityEngine.Random.Range(100, 180)));
      }

      return _randomUrls[key];
    }
  }

}
