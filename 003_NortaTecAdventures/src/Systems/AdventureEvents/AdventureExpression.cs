/*
 * Resolves dot-separated expressions against an adventure context and substitutes their results
 * for brace-delimited tokens in text. Parsing turns the expression into a singly linked chain of
 * nodes: a segment starting with '{' becomes a function node (ByIndex, ByName or a target lookup),
 * and any other segment becomes a name lookup. Evaluation puts a ValueNode holding the starting
 * value in front of the chain. Each node then computes Output from its Input and hands it to Next,
 * so the last node's output is the result.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.ModelResources;
using NortaTec.Adventures.Systems.AdventureRunner;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.Systems.AdventureEvents
{
	public class AdventureExpression
	{
		private readonly Node m_parsedNode;

		/// <summary>
		/// Balancing groups match an outermost brace pair with any nested pairs inside it;
		/// (?(open)(?!)) fails the match while a brace is still unclosed.
		/// </summary>
		public static Regex BraketRegEx = new Regex(@"\{(?:[^{}]|(?<open> \{ )|(?<-open> \} ))+(?(open)(?!))\}", RegexOptions.IgnorePatternWhitespace);

		public static string EvaluateStringReplace(string text, IAdventureContext context)
		{
			var result = text;

			var collection = BraketRegEx.Matches(result);
			if (collection.Count>0)
			{
				foreach (Match match in collection)
				{
					var expression = new AdventureExpression(match.Value);
					// A null result is replaced with an empty string, so an unresolved token
					// disappears from the text.
					var value = expression.Evaluate(context) ?? string.Empty;
					// Replace swaps every occurrence of the matched text, so a repeated token is
					// already gone after its first evaluation.
					result = result.Replace(match.Value, value.ToString());
				}
			}


			return result;
		}

		public AdventureExpression(string expression)
		{
			m_parsedNode = ParseInput(expression);  
		}


		public object Evaluate(IAdventureContext context)
		{
			// Starting from the context means the first name segment resolves through
			// DetermineTarget on the context.
			var parent = new ValueNode { Value = context, Next = m_parsedNode };

			return parent.Execute(context);
		}

		public object EvaluateAgainstValue(object value, IAdventureContext context)
		{
			// Starting from an arbitrary value, e.g. an AdventureObject, makes a leading name
			// segment select among that object's Items.
			var parent = new ValueNode { Value = value, Next = m_parsedNode };

			return parent.Execute(context);
		}

		static Node ParseInput(string testInput)
		{
			Node topNode = null;

			// Splits on every '.', including any that appear inside braces or quotes.
			var nodes = testInput.Split(new[] { '.' });

			if (nodes.Any())
			{
				topNode = BuildNodeFrom(nodes[0]);
				var current = topNode;
				for(var i=1;i<nodes.Length;i++)
				{
					current.Next = BuildNodeFrom(nodes[i]);
					current = current.Next;
				}
			}

			return topNode;

		}

		static Node BuildNodeFrom(string inputText)
		{
			if (!String.IsNullOrEmpty(inputText) && inputText[0] == '{')
			{
				return BuildNodeForFunction(inputText);
			}

			return new NameNode{Value = inputText};

		}



		static Node BuildNodeForFunction(string inputText)
		{
			// Trim removes all leading and trailing braces, e.g. "{{X}}" becomes "X".
			var innerText = inputText.Trim('{', '}');

			var node = GetNodeForFunction(innerText);


			// Only the first nested brace group is used; its chain becomes ValueNode, whose result
			// ValueAsString uses in place of Value.
			var innerNode = BraketRegEx.Matches(innerText);

			if (innerNode.Count>0)
			{
				node.ValueNode = BuildNodeForFunction(innerNode[0].Value);
			}

			return node;
		}

		static Node GetNodeForFunction(string trimmed)
		{
			// The function name is the text before the first '(' or ':', e.g. "Player:Name" gives
			// "Player", which selects a TargetNode.
			var index = trimmed.IndexOfAny(new[] { '(', ':' });

			var funcName = index >= 0 ? trimmed.Substring(0, index) : trimmed;

			switch (funcName)
			{
				case "ByIndex":
					return new ByIndexNode { Value = trimmed };
				case "ByName":
					return new ByNameNode { Value = trimmed };
				default:
					return new TargetNode { Value = trimmed };
			}
		}


		public abstract class Node
		{
			public object Value;

			public Node ValueNode;

			public object Input;
			public object Output;

			public Node Next;

			public Node Previous;

			protected abstract object CalculateOutput(IAdventureContext adventure);

			public virtual object Execute(IAdventureContext adventure)
			{
				

				// Output is stored on the node itself, so nodes keep state from their last
				// evaluation.
				Output = CalculateOutput(adventure);

				if (Next != null)
				{
					Next.Input = Output;
					return Next.Execute(adventure);
				}

				return Output;

			}

			protected string ValueAsString(IAdventureContext adventure)
			{
				return this.ValueNode != null ? this.ValueNode.Execute(adventure).ToString() : Value?.ToString();
			}
		}

		public class ValueNode : Node
		{

			protected override object CalculateOutput(IAdventureContext adventure)
			{
				// The wrapper node either yields its stored starting value or the result of a
				// nested chain.
				return this.ValueNode != null ? this.ValueNode.Execute(adventure) : Value;
			}
		}

		public class NameNode : Node
		{
			protected override object CalculateOutput(IAdventureContext adventure)
			{
				var name = ValueAsString(adventure);

				// A null name passes the incoming value through unchanged.
				if (name == null)
				{
					return Input;
				}


				var advObj = Input as AdventureObject;
				if (advObj!=null)
				{
					// Returns the first item whose name matches, ignoring case under the invariant
					// culture.
					return advObj.Items.FirstOrDefault(t => t.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
				}

				var context = Input as IAdventureContext;

				return context?.DetermineTarget(name);

			}
		}

		public class TargetNode : Node
		{
			public string TargetName;
			public string TargetId;

			public AdventureObject Target;

			

			protected override object CalculateOutput(IAdventureContext adventure)
			{
				var text = ValueAsString(adventure);

				if (text == null)
				{
					return null;
				}

				// For "Door(\"north\"):Name", items[0] selects the target and items[1] the
				// property; any further ':' parts are ignored.
				var items = text.Split(new[] { ':' });

				ParseTarget(items[0], adventure);
				
				if (items.Length > 1)
				{
					return GetValueFromTarget(items[1]);
				}


				return Target;
			}

			private void ParseTarget(string s, IAdventureContext adventure)
			{
				if (String.IsNullOrEmpty(s))
				{
					// An empty target part, as in "{:Name}", uses the incoming value as the
					// target.
					Target = Input as AdventureObject;
					return;
				}

				var ndx = s.IndexOfAny(new[] { '(' });

				if (ndx < 0)
				{
					TargetName = s;
					Target = adventure.DetermineTarget(TargetName);
					return;
				}

				TargetName = s.Substring(0, ndx);
				// Takes the text between '(' and the final character. For Door("north") this gives
				// ndx 4 and Substring(5, 7), which is "north" in quotes, then trimmed.
				TargetId = s.Substring(ndx + 1, s.Length - 2 - ndx).Trim('"');
				Target = adventure.DetermineTarget(TargetName, TargetId);


			}

			private object GetValueFromTarget(string s)
			{
				var ndx = s.IndexOfAny(new[] { '(' });

				if (ndx>=0)
				{
					var funcName = s.Substring(0, ndx);
					var innerText = s.Substring(ndx + 1, s.Length - 2 - ndx).Trim('"');

					switch (funcName)
					{
						case "A":
							// A(...) reads an attribute and yields 0f when there is no target;
							// T(...) reads a tag.
							return Target != null ? Target.GetAttributeValueOrZero(innerText) : 0f;
						case "T":
							return Target != null ? Target.GetTagOrNull(innerText) : string.Empty;
						default:
							break;
					}
					
				}


				// Unrecognised function or property text ends up returning null.
				switch (s)
				{
					case "Name":
						return Target != null ? Target.Name : string.Empty;
					case "PluralName":
						return Target != null ? Target.PluralName : string.Empty;
					default:
						break;
				}

				return null;
			}
		}

		public class ByIndexNode : Node
		{

			public bool LoopIndex;
			public int Index;

			protected override object CalculateOutput(IAdventureContext adventure)
			{
				var text = this.ValueAsString(adventure).Trim('"');

				var ndx = text.IndexOfAny(new[] { '(' });

				int index;

				if (ndx < 0)
				{
					index = int.Parse(text);
				}
				else
				{
					var innerText = text.Substring(ndx + 1, text.Length - 2 - ndx).Trim('"');

					index = int.Parse(innerText);
				}

				// Negative indexes become positive, so -2 behaves like 2.
				index = Math.Abs(index);

				var container = Input as AdventureObject;

				if (container != null)
				{
					// Indexes wrap around the item count: 7 with 3 items gives 1. Index 0 stays 0,
					// and an empty container returns null.
					var fixedIndex = index > 0 && container.Items.Count > 0 ? index % container.Items.Count : index;

					if (fixedIndex < container.Items.Count)
					{
						return container.Items[fixedIndex];
					}

				}

				return null;

			}
		}

		public class ByNameNode : Node
		{
			protected override object CalculateOutput(IAdventureContext adventure)
			{
				//er my name is in the form ByName("name")
				var name = this.ValueAsString(adventure).Trim('"');

				var ndx = name.IndexOfAny(new[] { '(' });

				if (ndx >= 0)
				{
					// Here the leading quotes were already trimmed, so ByName("Key") yields "Key"
					// after the inner trim.
					var innerText = name.Substring(ndx + 1, name.Length - 2 - ndx);

					name = innerText.Trim('"');
				}

				var container = Input as AdventureObject;

				if (container != null)
				{
					// Input that is not an AdventureObject yields null.
					return container.Items.FirstOrDefault(t => t.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
				}
				return null;
			}
		}

	}
}
