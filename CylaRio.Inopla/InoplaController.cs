using System;
using RestSharp;
using CylaRio.Domain;

namespace CylaRio.Inopla
{
  /// <summary>
  /// Controller für das Aufbauen von Anrufen über die Inopla-API.
  /// </summary>
  public class InoplaController : IPbxController
  {
    /// <summary>
    /// API-ID
    /// </summary>
    private String _APIID = String.Empty;
    /// <summary>
    /// API-KEY
    /// </summary>
    private String _APIKEY = String.Empty;

    /// <summary>
    /// Die Rufnummer, die das Telefon zurück anruft
    /// </summary>
    private String _MYNUM = String.Empty;

    public void PrepareConnection(String APIID, String APIKEY, String MYNUM)
    {
        this._APIID = APIID;
        this._APIKEY = APIKEY;       
        this._MYNUM = MYNUM;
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
    /// Baut über Click2Call einen Anruf auf. Die an PrepareConnection übergebene Rufnummer wird zuerst angerufen und dann mit der gewählten Nummer verbunden.
    /// </summary>
    void IPbxController.Dial(String number, String callId)
    {
        try
        {
            String prot = "https://";
            String api = "api.inopla.de/";
            String version = "v1000";
            String returntype = "json";
            String call = "Click2Call/Direct";    

            // The API ID and key go into the URL path, so PrepareConnection must run before Dial;
            // otherwise both path segments are empty.
            String strurl = prot + api + version + "/" + returntype + "/" + this._APIID + "/" + this._APIKEY + "/" + call;
            // a_destination is rung first, then connected to b_destination; both numbers are
            // escaped, so a leading plus sign stays a plus sign.
            strurl = strurl + "?a_destination=" + Uri.EscapeDataString(this._MYNUM) + "&b_destination=" + Uri.EscapeDataString(number);

            RestClient client = new RestClient(strurl);
            try
            {
                RestRequest req = new RestRequest();
                IRestResponse res = client.Execute(req);
                // A failure is any response body containing the text "error"; the HTTP status is
                // not checked.
                if (res.Content.Contains("error") == true)
                {
                    throw (new Exception("error processing inopla request"));
                }
            }
            catch
            {
                throw new InoplaException("Error setting up inopla call");
            }
        }
        catch
        {
                // Every failure ends here, including the InoplaException from the inner catch, so
                // callers only ever receive a parameterless InoplaException.
                throw new InoplaException();
        }
    }

    void IPbxController.Drop(String callId) { }

    void IPbxController.OpenConnection() { }
    #endregion
  }
}
