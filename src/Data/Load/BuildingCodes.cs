namespace IXRARIX.Data.Load
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// The building code combination templates, read from BuildingCodes.xml, which ships inside
    /// the engine. An equation such as "1.2D + 1.6(Lr|S|R) + (1.0L|0.5W)" is a sum of terms; a term
    /// in parentheses gives one combination per alternative.
    /// </summary>
    public sealed class BuildingCodes
    {
        #region nested types

        /// <summary>
        /// One load symbol with its factor, e.g. 1.6 L.
        /// </summary>
        public struct Term
        {
            public Term(double factor, string symbol)
            {
                Factor = factor;
                Symbol = symbol;
            }

            public double Factor { get; }

            public string Symbol { get; }
        }

        /// <summary>
        /// A combination template: each entry holds the alternatives of one term.
        /// </summary>
        public sealed class Template
        {
            public Template(string name, IReadOnlyList<IReadOnlyList<Term>> terms)
            {
                Name = name;
                Terms = terms;
            }

            public string Name { get; }

            public IReadOnlyList<IReadOnlyList<Term>> Terms { get; }

            /// <summary>
            /// True when the template holds the seismic load with overstrength (Em).
            /// </summary>
            public bool IsOverstrength => Terms.Any(alternatives => alternatives.Any(t => t.Symbol == OverstrengthSymbol));
        }

        private sealed class Code
        {
            public string Name;
            public CombinationType Type;
            public List<Template> Templates;
        }

        #endregion

        #region private variables

        public const string OverstrengthSymbol = "Em";
        private const string ResourceName = "IXRARIX.Data.Load.BuildingCodes.xml";

        private static BuildingCodes mCombos;
        private readonly List<Code> mCodes;

        #endregion

        #region constructors

        private BuildingCodes(XElement root)
        {
            mCodes = root.Elements("Code").Select(c => new Code
            {
                Name = (string)c.Attribute("Name"),
                Type = (CombinationType)Enum.Parse(typeof(CombinationType), (string)c.Attribute("Type")),
                Templates = c.Elements("Combination")
                    .Select(t => new Template((string)t.Attribute("Name"), ParseEquation((string)t.Attribute("Equation"))))
                    .ToList(),
            }).ToList();
        }

        #endregion

        #region public library

        /// <summary>
        /// The loaded codes; read at first use when LoadDatabase has not run.
        /// </summary>
        public static BuildingCodes Combos
        {
            get
            {
                if (mCombos == null)
                {
                    LoadDatabase();
                }

                return mCombos;
            }
        }

        /// <summary>
        /// Reads the combination templates that ship with the engine; returns the errors found.
        /// </summary>
        public static IReadOnlyList<BaseDataError> LoadDatabase()
        {
            try
            {
                using (var stream = typeof(BuildingCodes).Assembly.GetManifestResourceStream(ResourceName))
                {
                    mCombos = new BuildingCodes(XDocument.Load(stream).Root);
                }

                return new List<BaseDataError>();
            }
            catch (Exception e)
            {
                mCombos = new BuildingCodes(new XElement("BuildingCodes"));
                return new List<BaseDataError> { new BaseDataError("Building code combinations could not be read: " + e.Message, ResourceName) };
            }
        }

        public IEnumerable<string> BuildingCodeNames => mCodes.Select(c => c.Name);

        public bool Contains(string code) => Find(code) != null;

        /// <summary>
        /// The design method of a code; Ultimate for an unknown name.
        /// </summary>
        public CombinationType CodeCombinationType(string code) => Find(code)?.Type ?? CombinationType.Ultimate;

        public IReadOnlyList<Template> Templates(string code) => (IReadOnlyList<Template>)Find(code)?.Templates ?? Array.Empty<Template>();

        #endregion

        #region private library

        private Code Find(string code) => mCodes.FirstOrDefault(c => c.Name == code);

        /// <summary>
        /// Splits "a + b - c" at the signs outside parentheses; a negative term takes the sign
        /// into its factors.
        /// </summary>
        private static IReadOnlyList<IReadOnlyList<Term>> ParseEquation(string equation)
        {
            var terms = new List<IReadOnlyList<Term>>();
            string text = equation.Replace(" ", string.Empty);
            int depth = 0;
            int start = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                char c = i < text.Length ? text[i] : '+';
                depth += c == '(' ? 1 : c == ')' ? -1 : 0;
                if (depth == 0 && (c == '+' || c == '-') && i > start)
                {
                    bool negative = start > 0 && text[start - 1] == '-';
                    terms.Add(ParseTerm(text.Substring(start, i - start), negative ? -1.0 : 1.0));
                    start = i + 1;
                }
                else if (depth == 0 && (c == '+' || c == '-'))
                {
                    start = i + 1;
                }
            }

            return terms;
        }

        /// <summary>
        /// "1.6L" gives one alternative; "0.5(Lr|S|R)" gives three, each with the outer factor.
        /// </summary>
        private static IReadOnlyList<Term> ParseTerm(string text, double sign)
        {
            int open = text.IndexOf('(');
            if (open < 0)
            {
                return new[] { ParseFactor(text, sign) };
            }

            double outer = sign * (open > 0 ? double.Parse(text.Substring(0, open), CultureInfo.InvariantCulture) : 1.0);
            return text.Substring(open + 1, text.Length - open - 2).Split('|').Select(a => ParseFactor(a, outer)).ToList();
        }

        private static Term ParseFactor(string text, double scale)
        {
            int symbolStart = 0;
            while (symbolStart < text.Length && (char.IsDigit(text[symbolStart]) || text[symbolStart] == '.'))
            {
                symbolStart++;
            }

            double factor = symbolStart > 0 ? double.Parse(text.Substring(0, symbolStart), CultureInfo.InvariantCulture) : 1.0;
            return new Term(scale * factor, text.Substring(symbolStart));
        }

        #endregion
    }
}
