/*
 * Touch effect resolved by the name TorneVik.TouchEffect; OnTouchAction forwards the element and
 * touch arguments to any TouchAction subscribers.
 */
using TouchTracking;
using Xamarin.Forms;

namespace TorneVik
{
    public class TouchEffect : RoutingEffect
    {
        public event TouchActionEventHandler TouchAction;

        public TouchEffect() : base("TorneVik.TouchEffect")
        {
        }

        public bool Capture { set; get; }

        public void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            TouchAction?.Invoke(element, args);
        }
    }
}
