/*
 * Builds one toggle per option of an operation parameter under a toggle group. It keeps the
 * parameter's SelectedIndex in step with the active toggle and raises ParameterChanged after each
 * change.
 */
using Advance.Utilities;
using Agenda.Operations;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Views.OperationSelect
{
    public class OperationSelectParameterItem : MonoBehaviour
    {
        public Text Name;
        public Text Description;
        public ToggleGroup OptionGroup;
        public GameObject OptionPrefab;

        [HideInInspector]
        public OperationParameter OperationParameter;
        public List<Toggle> Options = new List<Toggle>();

        public SafeEvent ParameterChanged = new SafeEvent();

        public void Setup(OperationParameter parameter)
        {
            OperationParameter = parameter;
            Name.text = OperationParameter.Name;
            Description.text = OperationParameter.Description;

            for (int i = 0; i < parameter.Options.Count; ++i)
            {
                GameObject parameterOption = GameObject.Instantiate(OptionPrefab);
                // Passing false keeps the prefab's local layout instead of its world position.
                parameterOption.transform.SetParent(OptionGroup.transform, false);
                Toggle parameterToggle = parameterOption.GetComponent<Toggle>();
                parameterToggle.group = OptionGroup;
                parameterToggle.onValueChanged.AddListener(OnParameterOptionChanged);
                OptionGroup.RegisterToggle(parameterToggle);
                Options.Add(parameterToggle);

                Text optionName = parameterToggle.GetComponentInChildren<Text>();
                optionName.text = parameter.Options[i].Value;
            }

            // Selects the first option by default; a parameter with no options makes this index
            // throw.
            Options[0].isOn = true;
            OptionGroup.NotifyToggleOn(Options[0]);
        }

        public void OnParameterOptionChanged(bool value)
        {
            List<Toggle> activeToggles = new List<Toggle>(OptionGroup.ActiveToggles());

            // The sibling index under the group's transform stands in for the option index. This
            // matches only while that transform holds just these toggles, in the order they were
            // added.
            int selectedIndex = activeToggles[0].transform.GetSiblingIndex();
            OperationParameter.SelectedIndex = selectedIndex;

            ParameterChanged.Invoke();
        }
    }
}
