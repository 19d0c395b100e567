// Stand-in for the Facebook SDK's example menus (Facebook.Unity.Example ConsoleBase, MenuBase): nothing is drawn, so no field is edited and no button is pressed; results are logged.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class ConsoleBase : MonoBehaviour
    {
        public string LastResponse;

        protected bool Button(string label)
        {
            return false;
        }

        protected void LabelAndTextField(string label, ref string text) { }
    }

    public abstract class MenuBase : ConsoleBase
    {
        protected abstract void GetGui();

        protected void HandleResult(IResult result)
        {
            LastResponse = result == null ? "Null Response" : result.Error != null ? "Error Response: " + result.Error : (result.Cancelled ? "Cancelled Response: " : "Success Response: ") + result.RawResult;
            Debug.Log(LastResponse);
        }
    }
}
