/*
 * Sets which calculator input controls are visible, choosing the handler by name at run time.
 * InvokePluginMethod keeps the two control lists in static properties, capitalises the first
 * letter of the given name, looks up a public method of that name on this class by reflection and
 * calls it without arguments. Each handler then reads those stored lists, resets its dependent
 * controls and sets their visibility from the DefaultValue of State and related controls. Because
 * the lists are shared static state, a handler works only after InvokePluginMethod has stored
 * them.
 */
using Renvetor.ElneLia.Mobile.Models.Models;
using System.Collections.Generic;

namespace Renvetor.ElneLia.Mobile.Core.Helpers
{
    public static class InputScreenPluginHelper
    {
        private static string MethodName { get; set; }

        private static List<CalculatorControl> InputControls { get; set; }
        
        private static List<CalculatorControl> AdditionalInputControls { get; set; }

        public static void InvokePluginMethod(
            string methodName,
            List<CalculatorControl> inputControls,
            List<CalculatorControl> additionalInputControls)
        {
            InputControls = inputControls;
            AdditionalInputControls = additionalInputControls;

            // For example "handleOriginalLoanAmount" becomes "HandleOriginalLoanAmount"; an empty
            // name throws here.
            MethodName = methodName[0].ToString().ToUpper() + methodName[1..];

            var thisType = System.Type.GetType("Renvetor.ElneLia.Mobile.Core.Helpers.InputScreenPluginHelper");

            // The lookup is case-sensitive, so with no matching public method it returns null and
            // the call below does nothing.
            var theMethod = thisType.GetMethod(MethodName);

            // A null target works because the handlers are static, and a null argument list works
            // because they take no parameters.
            theMethod?.Invoke(null, null);
        }

        public static void HandleBurnetAltaChange()
        {
            // Find returns null for an absent ControlId, so a missing control throws later when
            // its properties are read.
            var stateCtrl = InputControls.Find(i => i.ControlId.Equals("State"));
            var transType = InputControls.Find(i => i.ControlId.Equals("TransactionType"));
            var alta4Ctrl = AdditionalInputControls.Find(i => i.ControlId.Equals("Alta4"));
            var alta5Ctrl = AdditionalInputControls.Find(i => i.ControlId.Equals("Alta5"));

            // Hiding first means a shown control is hidden again once State or TransactionType no
            // longer match.
            alta4Ctrl.IsVisible = false;
            alta5Ctrl.IsVisible = false;

            if (stateCtrl.DefaultValue.Equals("Wisconsin")) {
                if (transType.DefaultValue.Equals("Purchase - Financed") || transType.DefaultValue.Equals("2nd (Full ALTA)"))
                {
                    alta4Ctrl.IsVisible = true;
                    alta5Ctrl.IsVisible = true;
                }
            }

            return;
        }

        public static void HandleOriginalLoanAmount()
        {
            var stateCtrl = InputControls.Find(i => i.ControlId.Equals("State"));
            var origLoanCtrl = InputControls.Find(i => i.ControlId.Equals("OrigLoan"));
            var origLoanAmtCtrl = InputControls.Find(i => i.ControlId.Equals("OrigLoanAmt"));

            origLoanAmtCtrl.IsVisible = false;
            if (stateCtrl.DefaultValue.Equals("New Hampshire") && origLoanCtrl.DefaultValue.Equals("Yes"))
            {
                origLoanAmtCtrl.IsVisible = true;
            }

            return;
        }

        public static void HandleUpwardUTTransaction()
        {
            var stateCtrl = InputControls.Find(i => i.ControlId.Equals("State"));
            var transTypeCtrl = InputControls.Find(i => i.ControlId.Equals("TransactionType"));
            var closingFeeCtrl = InputControls.Find(i => i.ControlId.Equals("ClosingFee"));
            var hudoPropCtrl = InputControls.Find(i => i.ControlId.Equals("HUDOwnedProp"));
            var purorRefiCtrl = InputControls.Find(i => i.ControlId.Equals("PurOrRefi"));

            // Each call recomputes from defaults: Utah hides PurOrRefi, while Colorado with
            // "Purchase" shows ClosingFee and HUDOwnedProp.
            closingFeeCtrl.IsVisible = false;
            hudoPropCtrl.IsVisible = false;
            purorRefiCtrl.IsVisible = true;

            if (stateCtrl.DefaultValue.Equals("Utah"))
            {
                purorRefiCtrl.IsVisible = false;
            }

            if (stateCtrl.DefaultValue.Equals("Colorado") && transTypeCtrl.DefaultValue.Equals("Purchase"))
            {
                closingFeeCtrl.IsVisible = true;
                hudoPropCtrl.IsVisible = true;
            }

            return;
        }
    }
}
