using System;

namespace BestHTTP
{
    // This delegate can be used to enumerate the received headers.
    public delegate void OnHeaderEnumerationDelegate(string header, System.Collections.Generic.List<string> values);


    /// <summary>
    /// Backed by byte; Get is 0 and Patch is 5.
    /// </summary>
    public enum HTTPMethods : byte { Get, Head, Post, Put, Delete, Patch }

    /// <summary>
	/// Supported protocol by the online library.
	/// </summary>
	public enum SupportedProtocols
	{
		/// <summary>
		/// Type of the request is unknown.
		/// </summary>
		Unknown,
		
		/// <summary>
		/// Plain old http or https.
		/// </summary>
		HTTP,
		
		/// <summary>
		/// Web Socket connection.
		/// </summary>
		WebSocket,

        /// <summary>
        /// http://www.w3.org/TR/eventsource/
        /// </summary>
        ServerSentEvents
	}

    /// <summary>
    /// Download counts are int while upload counts are long, so download totals are limited to the
    /// int range.
    /// </summary>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

    /// <summary>
    /// Returns bool, unlike the other request delegates here.
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);

    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    // Internally used delegated
    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);

    public interface IProtocol
    {
        void HandleEvents();
        bool IsClosed { get; }
    }
}
