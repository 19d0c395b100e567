// Stand-in for the Facebook SDK's example menus (Facebook.Unity.Example ConsoleBase, MenuBase): nothing is drawn; OnGUI runs the menu's GetGui, no field
// is edited and a button counts as pressed only when a host names it in Pressed; results are logged.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class ConsoleBase : MonoBehaviour
    {
        public string LastResponse;
        // Stand-in only: the label of the button the host presses on the next OnGUI.
        public static string Pressed;

        protected bool Button(string label)
        {
            return label == Pressed;
        }

        protected void LabelAndTextField(string label, ref string text) { }
    }

    public abstract class MenuBase : ConsoleBase
    {
        protected abstract void GetGui();

        protected void OnGUI()
        {
            GetGui();
        }

        protected void HandleResult(IResult result)
        {
            LastResponse = result == null ? "Null Response" : result.Error != null ? "Error Response: " + result.Error : (result.Cancelled ? "Cancelled Response: " : "Success Response: ") + result.RawResult;
            Debug.Log(LastResponse);
        }
    }
}
