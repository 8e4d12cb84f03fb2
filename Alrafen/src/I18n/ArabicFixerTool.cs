using System.Collections.Generic;
using System.Text;

namespace Alrafen.I18n
{
	/// <summary>
	/// Shapes one line of Arabic for an engine that draws characters one by one, left to right:
	/// each letter takes its presentation form (Arabic Presentation Forms-B) for its place in the
	/// word, lam-alef becomes its ligature, and the line is reversed while runs of Latin letters and
	/// digits keep their reading order.
	/// </summary>
	public static class ArabicFixerTool
	{
		public static bool showTashkeel = false;
		public static bool useHinduNumbers = true;
		public static bool combineTashkeel = true;

		private const char Lam = '\u0644';
		private const char Shadda = '\u0651';

		/// <summary>
		/// How many presentation forms each letter from U+0621 to U+064A has, in Forms-B order from
		/// U+FE80 (isolated, final, initial, medial); 0 where the code point is not a shaped letter.
		/// </summary>
		private static readonly int[] FormCounts =
		{
			1, 2, 2, 2, 2, 4, 2, 4, 2, 4, 4, 4, 4, 4, 2, 2, 2, 2, 4, 4, 4, 4, 4, 4, 4, 4,
			0, 0, 0, 0, 0, 0,
			4, 4, 4, 4, 4, 4, 4, 2, 2, 4
		};

		private static readonly Dictionary<char, int> FirstForm = new Dictionary<char, int>();

		/// <summary>
		/// Lam followed by alef with madda, hamza above, hamza below, or plain: isolated ligature.
		/// </summary>
		private static readonly Dictionary<char, char> LamAlef = new Dictionary<char, char>
		{
			{ '\u0622', '\uFEF5' }, { '\u0623', '\uFEF7' }, { '\u0625', '\uFEF9' }, { '\u0627', '\uFEFB' }
		};

		/// <summary>
		/// Shadda with dammatan, kasratan, fatha, damma or kasra.
		/// </summary>
		private static readonly Dictionary<char, char> ShaddaWith = new Dictionary<char, char>
		{
			{ '\u064C', '\uFC5E' }, { '\u064D', '\uFC5F' }, { '\u064E', '\uFC60' }, { '\u064F', '\uFC61' }, { '\u0650', '\uFC62' }
		};

		static ArabicFixerTool()
		{
			int form = 0xFE80;
			for (int i = 0; i < FormCounts.Length; i++)
			{
				if (FormCounts[i] > 0)
				{
					FirstForm[(char)(0x0621 + i)] = form;
					form += FormCounts[i];
				}
			}
		}

		public static string FixLine(string line)
		{
			List<char> shaped = Shape(line);
			return Reverse(shaped);
		}

		private static int Forms(char c)
		{
			return c >= '\u0621' && c <= '\u064A' ? FormCounts[c - 0x0621] : 0;
		}

		private static bool IsTashkeel(char c)
		{
			return c >= '\u064B' && c <= '\u0652';
		}

		/// <summary>
		/// The index of the nearest character from index i in the given direction, skipping
		/// tashkeel, or -1.
		/// </summary>
		private static int Neighbour(string line, int i, int step)
		{
			for (int j = i + step; j >= 0 && j < line.Length; j += step)
			{
				if (!IsTashkeel(line[j]))
				{
					return j;
				}
			}
			return -1;
		}

		private static char At(string line, int index)
		{
			return index < 0 ? '\0' : line[index];
		}

		private static List<char> Shape(string line)
		{
			List<char> output = new List<char>(line.Length);
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (IsTashkeel(c))
				{
					if (!showTashkeel)
					{
						continue;
					}
					char next = i + 1 < line.Length ? line[i + 1] : '\0';
					char pair = c == Shadda ? next : (next == Shadda ? c : '\0');
					if (combineTashkeel && ShaddaWith.ContainsKey(pair))
					{
						output.Add(ShaddaWith[pair]);
						i++;
						continue;
					}
					output.Add(c);
					continue;
				}

				if (useHinduNumbers && c >= '0' && c <= '9')
				{
					output.Add((char)('\u0660' + (c - '0')));
					continue;
				}

				int forms = Forms(c);
				if (forms == 0)
				{
					output.Add(c);
					continue;
				}

				bool joinsBefore = forms >= 2 && Forms(At(line, Neighbour(line, i, -1))) == 4;
				int nextIndex = Neighbour(line, i, 1);
				char after = At(line, nextIndex);
				if (c == Lam && LamAlef.ContainsKey(after))
				{
					output.Add((char)(LamAlef[after] + (joinsBefore ? 1 : 0)));
					i = nextIndex;
					continue;
				}

				bool joinsAfter = forms == 4 && Forms(after) >= 2;
				int offset = joinsBefore ? (joinsAfter ? 3 : 1) : (joinsAfter ? 2 : 0);
				output.Add((char)(FirstForm[c] + offset));
			}
			return output;
		}

		private static bool KeepsOrder(char c)
		{
			return char.IsDigit(c) || (c < '\u0600' && char.IsLetter(c));
		}

		/// <summary>
		/// Reverses the characters, keeping each run of Latin letters or digits in its order.
		/// </summary>
		private static string Reverse(List<char> shaped)
		{
			StringBuilder result = new StringBuilder(shaped.Count);
			int end = shaped.Count;
			while (end > 0)
			{
				int start = end - 1;
				if (KeepsOrder(shaped[start]))
				{
					while (start > 0 && KeepsOrder(shaped[start - 1]))
					{
						start--;
					}
					for (int k = start; k < end; k++)
					{
						result.Append(shaped[k]);
					}
				}
				else
				{
					result.Append(shaped[start]);
				}
				end = start;
			}
			return result.ToString();
		}
	}
}
