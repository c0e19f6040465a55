// Stand-in for the Facebook SDK (Facebook.Unity): FB.Canvas.Pay, which answers every order as
// cancelled (nothing is paid), its result types, and MenuBase, the base of the example menus. No
// menu is drawn: the host types into a field and clicks a button by its label, and each click runs
// one pass of the menu's GetGui.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface IPayResult : IResult { }

    class PayResult : IPayResult
    {
        public string Error => null;
        public bool Cancelled => true;
        public string RawResult { get; set; }
    }

    public static class FB
    {
        public static class Canvas
        {
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
                string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                Debug.Log("FB.Canvas.Pay " + action + " " + quantity + " x " + product + ": cancelled");
                callback?.Invoke(new PayResult { RawResult = "{\"product\":\"" + product + "\",\"quantity\":" + quantity + ",\"status\":\"cancelled\"}" });
            }
        }
    }
}

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        readonly Dictionary<string, string> typed = new Dictionary<string, string>();
        string clicked;

        public string Status { get; protected set; } = "Ready";
        public string LastResponse { get; protected set; } = string.Empty;

        protected abstract void GetGui();

        /// <summary>The host types text into the field labelled label; the next pass takes it.</summary>
        public void TypeText(string label, string text) => typed[label] = text;

        /// <summary>The host clicks the button labelled label: one pass of GetGui.</summary>
        public void Click(string label)
        {
            clicked = label;
            try { GetGui(); }
            finally { clicked = null; }
        }

        protected bool Button(string label) => label == clicked;

        protected void LabelAndTextField(string label, ref string text)
        {
            if (typed.Remove(label, out string t)) text = t;
        }

        protected void HandleResult(IResult result)
        {
            if (result == null)
            {
                LastResponse = "Null Response";
                return;
            }
            Status = !string.IsNullOrEmpty(result.Error) ? "Error" : result.Cancelled ? "Cancelled" : "Success";
            LastResponse = Status + " Response:\n" + (result.Error ?? result.RawResult);
            Debug.Log(LastResponse);
        }
    }
}
