/*
 * Shapes a push-notification request: target registration ids, a title and body, a priority, an
 * image URL and free-form data. With default serializer settings, the lower-case property names
 * become the JSON keys unchanged.
 */
using System.Collections.Generic;

namespace RalnoNex.Clases.Web.POCOS.Firebase
{
  public class PushNotificationRequest
  {
    /// <summary>
    /// Starts as an empty list rather than null, so callers can Add ids directly.
    /// </summary>
    public List<string> registration_ids { get; set; } = new List<string>();

    public NotificationMessageBody notification { get; set; }

    public string priority { get; set; }

    public string imageurl { get; set; }

    public object data { get; set; }
  }

  public class NotificationMessageBody
  {
    public string title { get; set; }
    public string body { get; set; }
  }
}
