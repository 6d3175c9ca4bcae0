/*
 * Expands a string grammar into a flat list of RightSideData entries, starting from StartSign and
 * replacing each non-terminating entry with a random right side of the rule keyed by its sign.
 * ParseGrammar first rebuilds the merged rule dictionary from GrammarRules. It then rewrites the
 * whole list one pass at a time, until a pass meets no non-terminating entry or ParsingDepth
 * passes have expanded something. Entries whose sign has no rule, or whose rule has no right
 * sides, are dropped with a warning. The result is logged entry by entry, and a CircuitPath is
 * then created holding StartNode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LSystemCircuitGenerator : MonoBehaviour
    {
        /// <summary>
        /// Added as the first node of the CircuitPath created at the end of ParseGrammar.
        /// </summary>
        public CircuitPathNode StartNode = new CircuitPathNode();
        
        /// <summary>
        /// Wrapped in one RightSideData, which is the only entry of the production before the first
        /// pass.
        /// </summary>
        public string StartSign = string.Empty;
        public List<string> NonTerminatingSigns = new List<string>();
        public List<GrammarRule> GrammarRules = new List<GrammarRule>();
        /// <summary>
        /// Keyed by LeftSideValue, so each sign maps to a single rule holding every right side
        /// written for it.
        /// </summary>
        private Dictionary<String, GrammarRule> _grammarRulesDict = new Dictionary<string, GrammarRule>();
        
        public List<Sprite> Circles = new List<Sprite>();

        /// <summary>
        /// Maximum number of expanding passes; entries produced by the last allowed pass stay
        /// unexpanded.
        /// </summary>
        public int ParsingDepth = 10;

        void Start () 
        {
		
        }

        /// <summary>
        /// Builds a rule with only LeftSideValue assigned here.
        /// </summary>
        private static GrammarRule GenerateBranchRule(string leftSideValue, int directions)
        {
            GrammarRule rule = new GrammarRule();
            rule.LeftSideValue = leftSideValue;
            
            return rule;
        }

        /// <summary>
        /// Rebuilt from GrammarRules on every parse. Rules sharing a LeftSideValue are merged:
        /// the dictionary holds a new rule whose RightSides list is a copy of the first such rule's,
        /// with the later right sides appended, so the serialized rules are left as they are.
        /// </summary>
        private void CheckInitializeRulesDictionary()
        {
            _grammarRulesDict.Clear();
            if (_grammarRulesDict.Count == 0)
            {
                for (int i = 0; i < GrammarRules.Count; i++)
                {
                    string key = GrammarRules[i].LeftSideValue;
                    if (_grammarRulesDict.ContainsKey(key))
                    {
                        // Appends to the list the dictionary created for this key, not to a list
                        // of a serialized rule.
                        _grammarRulesDict[key].RightSides.AddRange(GrammarRules[i].RightSides);
                    }
                    else
                    {
                        _grammarRulesDict.Add(key, new GrammarRule { LeftSideValue = key, RightSides = new List<GrammarRightSide>(GrammarRules[i].RightSides) });
                    }
                }
            }
        }

        public void ParseGrammar()
        {
            CheckInitializeRulesDictionary();
            // The current production is read while the next one is built in parsedProduction, and
            // the two are swapped after each pass.
            List<RightSideData> production = new List<RightSideData>();
            production.Add(new RightSideData(StartSign));
            List<RightSideData> parsedProduction = new List<RightSideData>();
            
            int currentParsingDepth = 0;

            while (true)
            {
                // Stays false only when every entry of the production is terminal, which ends the
                // loop.
                bool nonTerminatingFound = false;
                //parsing the production
                for (int i = 0; i < production.Count; i++)
                {
                    if (production[i].Command == RightSideData.RightSideCommand.NonTerminatingCall)
                    {
                        if (!nonTerminatingFound)
                        {
                            nonTerminatingFound = true;
                        }
                        //NonTerminatingSign
                        //find in grammar rules rule with LeftSignValue NonTerminatingSign
                        if (_grammarRulesDict.ContainsKey(production[i].NonTerminatingSign))
                        {
                            //get a random right side of the rule and substitute it in the production
                            if (_grammarRulesDict[production[i].NonTerminatingSign].RightSides.Count > 0)
                            {
                                // Entries substituted here are only expanded in the next pass,
                                // since this pass reads the old list.
                                parsedProduction.AddRange(_grammarRulesDict[production[i].NonTerminatingSign].GetRandomRightSide().RightSideData);
                            }
                            else
                            {
                                // The non-terminating entry is not carried over, so it disappears
                                // from the production.
                                Debug.LogWarning("There are no right side datas in a rule with NonTerminating sign \"" + production[i].NonTerminatingSign + "\"");
                            }
                        }
                        else
                        {
                            // As above, an unknown sign is dropped rather than kept in the
                            // production.
                            Debug.LogWarning("NonTerminating sign \"" + production[i].NonTerminatingSign + "\" not found!");
                        }
                    }
                    else
                    {
                        // Terminal entries are copied unchanged and keep their order.
                        parsedProduction.Add(production[i]);
                    }
                    
                }
                // The old list is emptied before production is pointed at the freshly built one,
                // and a new list is made for the next pass.
                production.Clear();
                production = parsedProduction;
                parsedProduction = new List<RightSideData>();
            
                
                // The pass that finds no non-terminating entry has only copied the list, so the
                // production is final.
                if (!nonTerminatingFound)
                {
                    break;
                }
                currentParsingDepth++;
                // With ParsingDepth 2 and start [A], pass one expands A, pass two expands what A
                // produced, and the loop stops with the count at 2; a ParsingDepth of zero or less
                // never matches, so only the terminal check ends the loop.
                if (currentParsingDepth == ParsingDepth)
                {
                    Debug.LogWarning("Break parsing caused by reaching ParsingDepth=" + ParsingDepth);
                    break;
                }
            }

            Debug.Log("Production printout start");
            for (int i = 0; i < production.Count; i++)
            {
                Debug.Log(production[i].ToString());
            }
            Debug.Log("Production printout end");

            CircuitPath path = new CircuitPath();
            path.Nodes.Add(StartNode);
        }
    }
