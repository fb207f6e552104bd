using System;

namespace CylaRio.Inopla
{
  /// <summary>
  /// Diese Exception wird geworfen, wenn bei der Kommunikation mit einem PBX
  /// ein Fehler aufgetreten ist.
  /// </summary>
  public class InoplaException : Exception
  {
    /// <summary>
    /// Erstellt eine neue InoplaException.
    /// </summary>
    public InoplaException() { }

    /// <summary>
    /// Erstellt eine neue InoplaException.
    /// </summary>
    /// <param name="msg">Nachricht, die im Verlauf der Exception angezeigt werden soll.</param>
    public InoplaException(String msg) : base(msg) { }

    /// <summary>
    /// Erstellt eine neue InoplaException.
    /// </summary>
    /// <param name="msg">Nachricht, die im Verlauf der Exception angezeigt werden soll.</param>
    /// <param name="e">Die Exception, zu der InoplaException eine Erklärung abgegen soll.</param>
    public InoplaException(String msg, Exception e) : base(msg, e) { }
  }
}
