/*
 * Builds a WebflowModel from an XML designer document in two passes. First, each element whose
 * local name appears in stateTypes becomes a State paired with its element. Then each state's
 * transition elements are resolved against that full list, linking target states by name. The
 * first state is then matched by name, and elements of other kinds are ignored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Lorsavik.Web.Flow.Metadata
{
    public class WebflowDeserializer
    {
        /// <summary>
        /// Maps an element's local name to a state factory; only "viewState" is registered, so any
        /// other state kind in the file is skipped by GetStates.
        /// </summary>
        private IDictionary<string, Func<XElement, State>> stateTypes = new Dictionary<string, Func<XElement, State>>()
                                                                            {
                                                                                { "viewState", GetViewState },
                                                                            };



        public WebflowModel Deserialize(Stream stream)
        {
            var document = XDocument.Load(stream);
            // Element names are looked up in the designer's fixed XML namespace; a missing root
            // element or name attribute ends in a NullReferenceException.
            XElement webflowElement = document.Element(GetName("webflowModel"));

            var name = webflowElement.Attribute("name").Value;
            var states = GetStates(webflowElement);
            var firstState = GetFirstState(states, webflowElement);
            var result = new WebflowModel(name)
                             {
                                 States = states,
                                 FirstState = firstState
                             };

            return result;
        }

        private static State GetViewState(XElement stateElement)
        {
            return new ViewState(name: stateElement.Attribute("name").Value);
        }

        private static XName GetName(string name)
        {
            return XName.Get(name, "http://schemas.microsoft.com/dsltools/Webflow");
        }

        private State GetFirstState(IEnumerable<State> states, XElement webflowElement)
        {
            string name = webflowElement.Element(GetName("firstState")).Element(GetName("viewStateMoniker")).Attribute("name").Value;
            // Returns null if no state has that name; names are compared exactly here, unlike
            // WebflowModel's case-insensitive indexer.
            return states.FirstOrDefault(s => s.Name == name);
        }

        private State[] GetStates(XElement webflowElement)
        {
            // Keeps each State with its source element, so InitializeTransitions can read that
            // element's transitions once all states exist; this lets a transition point to a state
            // defined later in the file.
            var states = webflowElement.Elements()
                .Where(e => stateTypes.Keys.Contains(e.Name.LocalName))
                .Select(e => new Tuple<State, XElement>(stateTypes[e.Name.LocalName](e), e)).ToArray();
            InitializeTransitions(states);

            return states.Select(e => e.Item1).ToArray();
        }

        private void InitializeTransitions(IEnumerable<Tuple<State, XElement>> states)
        {
            foreach (var state in states)
            {
                var element = state.Item2;
                var realState = state.Item1;

                IEnumerable<XElement> transitions = element.Elements(GetName("transition"));

                realState.Transitions =
                    transitions.Select(
                        e =>
                            {
                                // The transition's first child element names the target. First
                                // throws InvalidOperationException when no state has that name,
                                // and each transition built here requires a valid model.
                                var stateName = e.Elements().First().Attribute("name").Value;
                                return
                                    new Transition(
                                        on: e.Attribute("on").Value,
                                        to: states.First(s => s.Item1.Name == stateName).Item1);
                            }
                    ).ToArray();
            }
        }
    }
}
