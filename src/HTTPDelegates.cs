/*
 * Callback signatures for the HTTP request code. They cover progress, failure, raw and JSON-typed
 * responses, progress and completion of several requests, and typed results for API calls, images
 * and asset bundles.
 */
using UnityEngine;
using System.Collections.Generic;

// HTTP / HTTPRequest callbacks
public delegate void WWWProgressChanged(float progress);
public delegate void WWWFailed(string error);
public delegate void WWWResponce(WWW www, byte[] bytes);
public delegate void WWWJSONResponce<T>(WWW www, T data);
public delegate void WWWRequestIndexChanged(int doneCount);
public delegate void WWWMultiRequestProgress(float progress);
public delegate void WWWAllRequestCompleted(List<WWW> wwwList, ErrorCode errorCode);
public delegate void WWWFatalHandler();

// HTTPRequest2 callbacks
public delegate void APISuccess<T>(T result);
public delegate void ImageSuccess(Texture2D texture);
public delegate void AssetBundleSuccess(AssetBundle assetBundle);
