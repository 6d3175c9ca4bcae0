/*
 * Gates an operation on whether the agency can afford a resource cost; neither method uses the
 * region argument. Check relies entirely on Cost.CanPay, while GetMessage makes its own comparison
 * of each agency resource against the cost.
 */
using System;
using Agenda.Agency;
using Agenda.Aspects;
using Agenda.Localization;
using Agenda.Regions;
using UnityEngine;

namespace Agenda.Operations.Conditions
{
	[Serializable]
    public class OperationResourceCondition : OperationCondition
	{
		public static readonly string MessageKey = "operation.condition.resource";
        public ResourceCost Cost;

		public override string GetMessage(Region region)
		{
            // Costs are taken as absolute values, so a negative cost is compared and shown by its
            // size: a modified cost of -30 against 20 held fails and reports 30. The first short
            // resource in the order Economy, Politics, Military, Science, Media is reported.
            if (Agency.Agency.Instance.GetResource(AspectType.Economy) < Mathf.Abs(Cost.AspectCostWithModifiers(AspectType.Economy)))
                return Locale.Get(MessageKey, AspectHelper.GetResource(AspectType.Economy), Mathf.Abs(Cost.AspectCostWithModifiers(AspectType.Economy)));

            if (Agency.Agency.Instance.GetResource(AspectType.Politics) < Mathf.Abs(Cost.AspectCostWithModifiers(AspectType.Politics)))
                return Locale.Get(MessageKey, AspectHelper.GetResource(AspectType.Politics), Mathf.Abs(Cost.AspectCostWithModifiers(AspectType.Politics)));

            if (Agency.Agency.Instance.GetResource(AspectType.Military) < Mathf.Abs(Cost.AspectCostWithModifiers(AspectType.Military)))
                return Locale.Get(MessageKey, AspectHelper.GetResource(AspectType.Military), Mathf.Abs(Cost.AspectCostWithModifiers(AspectType.Military)));

            if (Agency.Agency.Instance.GetResource(AspectType.Science) < Mathf.Abs(Cost.AspectCostWithModifiers(AspectType.Science)))
                return Locale.Get(MessageKey, AspectHelper.GetResource(AspectType.Science), Mathf.Abs(Cost.AspectCostWithModifiers(AspectType.Science)));

            if (Agency.Agency.Instance.GetResource(AspectType.Media) < Mathf.Abs(Cost.AspectCostWithModifiers(AspectType.Media)))
                return Locale.Get(MessageKey, AspectHelper.GetResource(AspectType.Media), Mathf.Abs(Cost.AspectCostWithModifiers(AspectType.Media)));
            
            // Reached when no resource is short, such as when the message is requested while the
            // cost is payable; an error is logged and the text is empty.
            Debug.LogError("No resource cost message");
            return string.Empty;
		}

		public override bool Check(Region region)
		{
            return Cost.CanPay();
		}
	}
}
