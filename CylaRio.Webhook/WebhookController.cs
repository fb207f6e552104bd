using System;
using RestSharp;
using RestSharp.Authenticators;
using CylaRio.Domain;

namespace CylaRio.Webhook
{
  /// <summary>
  /// Controller für das Aufbauen von Anrufen über einen Webhook-Aufruf.
  /// </summary>
  public class WebhookController : IPbxController
  {
    /// <summary>
    /// Die Webhook-URL; #tel# steht für die gewählte Rufnummer.
    /// </summary>
    private String _CALLURL = String.Empty;

    private String _USER = String.Empty;

    private String _PASSWORD = String.Empty;

    public void PrepareConnection(String callUrl, String user, String password)
    {
        this._CALLURL = callUrl;
        this._USER = user;
        this._PASSWORD = password;
    }

    #region IPbxController - Implementierung des Interfaces

    /// <summary>
    /// The event, connection and drop members do nothing, because this controller only places
    /// calls.
    /// </summary>
    void IPbxController.AddCallEventHandler(PbxCallEventHandler handler) { }

    void IPbxController.AddCallIdChangedEventHandler(PbxCallIdChangedEventHandler handler) { }

    void IPbxController.AddConnectionStateHandler(PbxConnectionStateHandler handler) { }

    void IPbxController.CloseConnection() { }

    /// <summary>
    /// Ruft die Webhook-URL mit der maskierten Rufnummer an Stelle von #tel# auf; mit Benutzer per Basic-Authentifizierung.
    /// </summary>
    void IPbxController.Dial(String number, String callId)
    {
        RestClient client = new RestClient(this._CALLURL.Replace("#tel#", Uri.EscapeDataString(number)));
        if (!String.IsNullOrEmpty(this._USER))
        {
            client.Authenticator = new HttpBasicAuthenticator(this._USER, this._PASSWORD);
        }

        IRestResponse res = client.Execute(new RestRequest(Method.GET));
        if (res.ErrorException != null || !res.IsSuccessful)
        {
            throw new WebhookException("Error setting up webhook call: " + res.StatusCode, res.ErrorException);
        }
    }

    void IPbxController.Drop(String callId) { }

    void IPbxController.OpenConnection() { }
    #endregion
  }

  /// <summary>
  /// Diese Exception wird geworfen, wenn der Webhook-Aufruf fehlgeschlagen ist.
  /// </summary>
  public class WebhookException : Exception
  {
    /// <summary>
    /// Erstellt eine neue WebhookException.
    /// </summary>
    /// <param name="msg">Nachricht, die im Verlauf der Exception angezeigt werden soll.</param>
    /// <param name="e">Die Exception, zu der WebhookException eine Erklärung abgegen soll.</param>
    public WebhookException(String msg, Exception e) : base(msg, e) { }
  }
}
