// Part of the Oracle stand-in: turns the Oracle forms that this library's SQL uses into
// PostgreSQL's before the SQL is handed on. (+) outer-join conditions become LEFT JOINs, a bare
// sysdate becomes sysdate(), a subquery in FROM without an alias gets one, "(table) alias" loses
// its parentheses, "a || b" becomes nullif(concat(a, b), '') so that a NULL counts as an empty
// string as in Oracle, a number written as a decode argument takes the type of the other
// arguments (as Oracle converts them; orafce's decode wants one type), and ":name"
// placeholders become Npgsql's "@name". What Oracle itself refuses is refused here too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Oracle.DataAccess.Client
{
    /// <summary>
    /// Rewrites Oracle SQL text into PostgreSQL text for OracleDataAdapter.Fill in this stub, where
    /// the real Oracle provider hands command text to the server without such rewriting. ToPostgres
    /// parses the text into a tree of Nodes, one group per pair of parentheses, with words, quoted
    /// strings, runs of space and single symbols as leaves. RewriteQuery works from the innermost
    /// groups outward, rewriting || chains, numeric decode arguments and bare sysdate, and
    /// RewriteSelect moves each (+) condition into a LEFT JOIN ... ON clause. Render then joins the
    /// tree back into text.
    /// </summary>
    internal static class OracleSql
    {
        private class Node
        {
            public string Text;
            public List<Node> Children;

            public bool IsGroup
            {
                get { return Children != null; }
            }

            public bool IsSpace
            {
                get { return Text != null && Text.Trim().Length == 0; }
            }

            public bool Is(string tcWord)
            {
                return Text != null && string.Equals(Text, tcWord, StringComparison.OrdinalIgnoreCase);
            }
        }

        private static readonly string[] gaClauseEnds = { "where", "group", "having", "order", "connect", "start", "union", "intersect", "minus", "except", "for" };
        private static int gnAlias;

        /// <summary>
        /// SQL whose parentheses don't pair goes on as it is, for the database to refuse.
        /// </summary>
        public static string ToPostgres(string tcSql)
        {
            int lnPosition = 0;
            bool llBalanced = true;
            List<Node> laNodes = Parse(tcSql, ref lnPosition, 0, ref llBalanced);
            // Text whose parentheses don't pair goes on unchanged, so the refusal comes from
            // PostgreSQL as an Npgsql error, not from Oracle as an OracleException.
            return llBalanced ? Render(RewriteQuery(laNodes)) : tcSql;
        }

        private static List<Node> Parse(string tcSql, ref int tnPosition, int tnDepth, ref bool tlBalanced)
        {
            List<Node> laNodes = new List<Node>();
            while (tnPosition < tcSql.Length)
            {
                char lcChar = tcSql[tnPosition];
                int lnStart = tnPosition;
                if (lcChar == ')')
                {
                    tnPosition++;
                    if (tnDepth > 0)
                    {
                        return laNodes;
                    }
                    tlBalanced = false;
                }
                else if (lcChar == '(')
                {
                    tnPosition++;
                    laNodes.Add(new Node { Children = Parse(tcSql, ref tnPosition, tnDepth + 1, ref tlBalanced) });
                    continue;
                }
                else if (char.IsWhiteSpace(lcChar))
                {
                    while (tnPosition < tcSql.Length && char.IsWhiteSpace(tcSql[tnPosition])) tnPosition++;
                }
                else if (lcChar == '-' && tnPosition + 1 < tcSql.Length && tcSql[tnPosition + 1] == '-')
                {
                    while (tnPosition < tcSql.Length && tcSql[tnPosition] != '\n') tnPosition++;
                    laNodes.Add(new Node { Text = " " });
                    continue;
                }
                else if (lcChar == '\'' || lcChar == '"')
                {
                    tnPosition++;
                    while (tnPosition < tcSql.Length)
                    {
                        if (tcSql[tnPosition] == lcChar)
                        {
                            if (tnPosition + 1 < tcSql.Length && tcSql[tnPosition + 1] == lcChar)
                            {
                                tnPosition += 2;
                                continue;
                            }
                            break;
                        }
                        tnPosition++;
                    }
                    tnPosition = Math.Min(tnPosition + 1, tcSql.Length);
                }
                else if (IsWordChar(lcChar))
                {
                    while (tnPosition < tcSql.Length && IsWordChar(tcSql[tnPosition])) tnPosition++;
                }
                else if (lcChar == ':' && tnPosition + 1 < tcSql.Length && IsWordChar(tcSql[tnPosition + 1]) &&
                         (tnPosition == 0 || tcSql[tnPosition - 1] != ':'))
                {
                    tnPosition++;
                    while (tnPosition < tcSql.Length && IsWordChar(tcSql[tnPosition])) tnPosition++;
                    // Npgsql takes @name placeholders, so each :name becomes @name here; the check
                    // on the character before the colon leaves a PostgreSQL cast such as x::int
                    // alone.
                    laNodes.Add(new Node { Text = "@" + tcSql.Substring(lnStart + 1, tnPosition - lnStart - 1) });
                    continue;
                }
                else
                {
                    tnPosition += tcSql.Substring(tnPosition).StartsWith("||") ? 2 : 1;
                }
                laNodes.Add(new Node { Text = tcSql.Substring(lnStart, tnPosition - lnStart) });
            }
            tlBalanced &= tnDepth == 0;
            return laNodes;
        }

        private static bool IsWordChar(char tcChar)
        {
            return char.IsLetterOrDigit(tcChar) || tcChar == '_' || tcChar == '$' || tcChar == '#';
        }

        private static string Render(List<Node> taNodes)
        {
            StringBuilder loText = new StringBuilder();
            foreach (Node loNode in taNodes)
            {
                loText.Append(loNode.IsGroup ? "(" + Render(loNode.Children) + ")" : loNode.Text);
            }
            return loText.ToString();
        }

        private static List<Node> Trim(List<Node> taNodes)
        {
            return taNodes.SkipWhile(n => n.IsSpace).Reverse().SkipWhile(n => n.IsSpace).Reverse().ToList();
        }

        private static bool IsQuery(Node toGroup)
        {
            Node loFirst = Trim(toGroup.Children).FirstOrDefault();
            return loFirst != null && (loFirst.Is("select") || loFirst.Is("with"));
        }

        private static bool IsOuterMark(Node toNode)
        {
            List<Node> laInside = toNode.IsGroup ? Trim(toNode.Children) : null;
            return laInside != null && laInside.Count == 1 && laInside[0].Text == "+";
        }

        /// <summary>Splits at each depth-0 word in taWords, leaving the words out.</summary>
        private static List<List<Node>> Split(List<Node> taNodes, params string[] taWords)
        {
            List<List<Node>> laParts = new List<List<Node>> { new List<Node>() };
            bool llBetween = false;
            foreach (Node loNode in taNodes)
            {
                if (loNode.Is("between"))
                {
                    llBetween = true;
                }
                if (taWords.Any(loNode.Is) || (loNode.Text == "," && taWords.Contains(",")))
                {
                    if (loNode.Is("and") && llBetween)
                    {
                        llBetween = false;
                    }
                    else
                    {
                        laParts.Add(new List<Node>());
                        continue;
                    }
                }
                laParts[laParts.Count - 1].Add(loNode);
            }
            return laParts;
        }

        private static List<Node> RewriteQuery(List<Node> taNodes)
        {
            foreach (Node loNode in taNodes.Where(n => n.IsGroup))
            {
                loNode.Children = RewriteQuery(loNode.Children);
            }
            taNodes = RewriteConcat(taNodes);
            RewriteDecode(taNodes);
            // A bare sysdate gets the parentheses of orafce's sysdate().
            for (int lnI = 0; lnI < taNodes.Count; lnI++)
            {
                if (taNodes[lnI].Is("sysdate") && !(lnI + 1 < taNodes.Count && taNodes[lnI + 1].IsGroup))
                {
                    taNodes[lnI] = new Node { Text = "sysdate()" };
                }
            }
            List<Node> laResult = new List<Node>();
            List<Node> laBranch = new List<Node>();
            foreach (Node loNode in taNodes)
            {
                if (loNode.Is("union") || loNode.Is("intersect") || loNode.Is("minus") || loNode.Is("except"))
                {
                    laResult.AddRange(RewriteSelect(laBranch));
                    laBranch = new List<Node>();
                    laResult.Add(loNode);
                    continue;
                }
                laBranch.Add(loNode);
            }
            laResult.AddRange(RewriteSelect(laBranch));
            return laResult;
        }

        /// <summary>A number written as a decode argument becomes an untyped literal.</summary>
        private static void RewriteDecode(List<Node> taNodes)
        {
            for (int lnI = 0; lnI + 1 < taNodes.Count; lnI++)
            {
                if (taNodes[lnI].Is("decode") && taNodes[lnI + 1].IsGroup)
                {
                    List<List<Node>> laArguments = Split(taNodes[lnI + 1].Children, ",");
                    foreach (List<Node> laArgument in laArguments)
                    {
                        // A numeric argument such as 1 or "- 2" is written back quoted, as '1' or
                        // '-2', so that it takes the type of the other decode arguments.
                        string lcNumber = Render(Trim(laArgument)).Replace(" ", string.Empty);
                        if (decimal.TryParse(lcNumber, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out _))
                        {
                            laArgument.Clear();
                            laArgument.Add(new Node { Text = "'" + lcNumber + "'" });
                        }
                    }
                    taNodes[lnI + 1].Children = Join(laArguments, ",");
                }
            }
        }

        /// <summary>Turns each chain "a || b || c" into nullif(concat(a, b, c), '').</summary>
        private static List<Node> RewriteConcat(List<Node> taNodes)
        {
            int lnBar = taNodes.FindIndex(n => n.Text == "||");
            if (lnBar < 0)
            {
                return taNodes;
            }
            int lnStart = OperandStart(taNodes, lnBar);
            List<Node> laArguments = taNodes.GetRange(lnStart, lnBar - lnStart).ToList();
            int lnEnd = lnBar;
            while (lnEnd < taNodes.Count && taNodes[lnEnd].Text == "||")
            {
                int lnNext = OperandEnd(taNodes, lnEnd + 1);
                laArguments.Add(new Node { Text = ", " });
                laArguments.AddRange(taNodes.GetRange(lnEnd + 1, lnNext - lnEnd - 1));
                lnEnd = lnNext;
                while (lnNext < taNodes.Count && taNodes[lnNext].IsSpace) lnNext++;
                if (lnNext < taNodes.Count && taNodes[lnNext].Text == "||")
                {
                    lnEnd = lnNext;
                }
            }
            List<Node> laResult = taNodes.Take(lnStart).ToList();
            laResult.Add(new Node { Text = "nullif" });
            // concat skips NULL arguments and nullif turns an empty result into NULL, so 'a' ||
            // NULL gives 'a' and NULL || NULL gives NULL, as in Oracle, where PostgreSQL's own ||
            // would give NULL for both.
            laResult.Add(new Node { Children = new List<Node> { new Node { Text = "concat" }, new Node { Children = laArguments }, new Node { Text = ", ''" } } });
            laResult.AddRange(RewriteConcat(taNodes.Skip(lnEnd).ToList()));
            return laResult;
        }

        /// <summary>Where the operand before taNodes[tnBar] starts: a name, literal or call.</summary>
        private static int OperandStart(List<Node> taNodes, int tnBar)
        {
            int lnI = tnBar - 1;
            while (lnI >= 0 && taNodes[lnI].IsSpace) lnI--;
            if (lnI > 0 && taNodes[lnI].IsGroup && !taNodes[lnI - 1].IsSpace && !taNodes[lnI - 1].IsGroup)
            {
                lnI--;
            }
            while (lnI >= 2 && taNodes[lnI - 1].Text == ".")
            {
                lnI -= 2;
            }
            return lnI;
        }

        /// <summary>Where the operand that starts after taNodes[tnFrom - 1] ends (exclusive).</summary>
        private static int OperandEnd(List<Node> taNodes, int tnFrom)
        {
            int lnI = tnFrom;
            while (lnI < taNodes.Count && taNodes[lnI].IsSpace) lnI++;
            while (lnI + 2 < taNodes.Count && taNodes[lnI + 1].Text == ".")
            {
                lnI += 2;
            }
            if (lnI + 1 < taNodes.Count && !taNodes[lnI].IsGroup && taNodes[lnI + 1].IsGroup)
            {
                lnI++;
            }
            return lnI + 1;
        }

        private static int IndexOfWord(List<Node> taNodes, int tnFrom, params string[] taWords)
        {
            for (int lnI = tnFrom; lnI < taNodes.Count; lnI++)
            {
                if (taWords.Any(taNodes[lnI].Is))
                {
                    return lnI;
                }
            }
            return taNodes.Count;
        }

        private static List<Node> RewriteSelect(List<Node> taBranch)
        {
            int lnSelect = IndexOfWord(taBranch, 0, "select");
            int lnFrom = IndexOfWord(taBranch, lnSelect, "from");
            if (lnFrom >= taBranch.Count)
            {
                return taBranch;
            }
            int lnFromend = IndexOfWord(taBranch, lnFrom + 1, gaClauseEnds);
            int lnWhereend = lnFromend;
            List<Node> laConditions = new List<Node>();
            if (lnFromend < taBranch.Count && taBranch[lnFromend].Is("where"))
            {
                lnWhereend = IndexOfWord(taBranch, lnFromend + 1, gaClauseEnds.Skip(1).ToArray());
                laConditions = taBranch.GetRange(lnFromend + 1, lnWhereend - lnFromend - 1);
            }

            // The FROM list: each item with its alias; a subquery without one gets one.
            List<List<Node>> laItems = Split(taBranch.GetRange(lnFrom + 1, lnFromend - lnFrom - 1), ",").Select(Trim).ToList();
            List<string> laAliases = new List<string>();
            foreach (List<Node> laItem in laItems)
            {
                if (laItem.Count == 1 && laItem[0].IsGroup)
                {
                    // Oracle accepts a subquery in FROM without an alias; here one is added,
                    // numbered by a counter shared by every call, so the generated names differ
                    // from call to call.
                    laItem.Add(new Node { Text = " ldsubquery" + (++gnAlias) });
                }
                else if (laItem.Count > 0 && laItem[0].IsGroup && !IsQuery(laItem[0]) && !laItem[0].Children.Any(n => n.Is("join")))
                {
                    // "(table) alias": Oracle takes a table name in parentheses, PostgreSQL does not.
                    List<Node> laTable = Trim(laItem[0].Children);
                    laItem.RemoveAt(0);
                    laItem.InsertRange(0, laTable);
                }
                laAliases.Add(laItem.Count > 0 ? laItem[laItem.Count - 1].Text.Trim().ToLowerInvariant() : string.Empty);
            }

            // Top-level AND conditions; those with (+) go to the ON clause of their table.
            List<List<Node>> laKept = new List<List<Node>>();
            Dictionary<string, List<List<Node>>> loJoins = new Dictionary<string, List<List<Node>>>();
            Dictionary<string, HashSet<string>> loNeeds = new Dictionary<string, HashSet<string>>();
            foreach (List<Node> laCondition in Conjuncts(laConditions))
            {
                HashSet<string> laMarked = new HashSet<string>();
                if (!MarkedAliases(laCondition, laMarked))
                {
                    laKept.Add(laCondition);
                    continue;
                }
                if (laMarked.Count > 1)
                {
                    // These checks throw InvalidOperationException on the client before any SQL is
                    // sent, where the real provider raises an OracleException carrying the
                    // server's ORA- code; here the code appears only as text in the message.
                    throw new InvalidOperationException("ORA-01468: a predicate may reference only one outer-joined table");
                }
                string lcOuter = laMarked.First();
                if (!laAliases.Contains(lcOuter))
                {
                    throw new InvalidOperationException("ORA-00904: \"" + lcOuter.ToUpperInvariant() + "\": invalid identifier");
                }
                if (!loJoins.ContainsKey(lcOuter))
                {
                    loJoins[lcOuter] = new List<List<Node>>();
                    loNeeds[lcOuter] = new HashSet<string>();
                }
                List<Node> laJoin = RemoveMarks(laCondition);
                loJoins[lcOuter].Add(laJoin);
                for (int lnI = 0; lnI + 2 < laJoin.Count; lnI++)
                {
                    string lcQualifier = (laJoin[lnI].Text ?? string.Empty).ToLowerInvariant();
                    if (laJoin[lnI + 1].Text == "." && lcQualifier != lcOuter && laAliases.Contains(lcQualifier))
                    {
                        loNeeds[lcOuter].Add(lcQualifier);
                    }
                }
            }
            // Inner tables first, then each outer-joined table once the tables it joins to stand.
            List<Node> laFrom = Join(laItems.Where((laItem, lnI) => !loJoins.ContainsKey(laAliases[lnI])).ToList(),
                                     loJoins.Count == 0 ? ", " : " cross join ");
            HashSet<string> laPlaced = new HashSet<string>(laAliases.Where(a => !loJoins.ContainsKey(a)));
            while (loJoins.Keys.Any(a => !laPlaced.Contains(a)))
            {
                string lcNext = loJoins.Keys.FirstOrDefault(a => !laPlaced.Contains(a) && loNeeds[a].All(laPlaced.Contains));
                if (lcNext == null)
                {
                    throw new InvalidOperationException("ORA-01416: two tables cannot be outer-joined to each other");
                }
                laFrom.Add(new Node { Text = laFrom.Count == 0 ? string.Empty : " left join " });
                laFrom.AddRange(laItems[laAliases.IndexOf(lcNext)]);
                laFrom.Add(new Node { Text = " on " });
                laFrom.AddRange(Join(loJoins[lcNext].Select(c => new List<Node> { new Node { Children = c } }).ToList(), " and "));
                laPlaced.Add(lcNext);
            }

            List<Node> laResult = taBranch.GetRange(0, lnFrom + 1);
            laResult.Add(new Node { Text = " " });
            laResult.AddRange(laFrom);
            if (laKept.Count > 0)
            {
                laResult.Add(new Node { Text = " where " });
                laResult.AddRange(Join(laKept, " and "));
            }
            laResult.Add(new Node { Text = " " });
            laResult.AddRange(taBranch.Skip(lnWhereend));
            return laResult;
        }

        private static List<Node> Join(List<List<Node>> taParts, string tcSeparator)
        {
            List<Node> laResult = new List<Node>();
            foreach (List<Node> laPart in taParts)
            {
                if (laResult.Count > 0)
                {
                    laResult.Add(new Node { Text = tcSeparator });
                }
                laResult.AddRange(laPart);
            }
            return laResult;
        }

        /// <summary>
        /// The AND conditions, with the parentheses of a group of AND conditions opened; a group
        /// with an OR stays one condition.
        /// </summary>
        private static List<List<Node>> Conjuncts(List<Node> taCondition)
        {
            List<List<Node>> laResult = new List<List<Node>>();
            foreach (List<Node> laPart in Split(taCondition, "and").Select(Trim))
            {
                if (laPart.Count == 1 && laPart[0].IsGroup && !IsQuery(laPart[0]) && !laPart[0].Children.Any(n => n.Is("or")))
                {
                    laResult.AddRange(Conjuncts(laPart[0].Children));
                }
                else if (laPart.Count > 0)
                {
                    laResult.Add(laPart);
                }
            }
            return laResult;
        }

        /// <summary>
        /// Adds the alias of each column marked (+) in the condition, outside its subqueries, and
        /// says whether there was one. A mark under OR is refused, as Oracle refuses it.
        /// </summary>
        private static bool MarkedAliases(List<Node> taCondition, HashSet<string> taMarked)
        {
            bool llMarked = false;
            for (int lnI = 0; lnI < taCondition.Count; lnI++)
            {
                Node loNode = taCondition[lnI];
                if (IsOuterMark(loNode))
                {
                    llMarked = true;
                    if (lnI >= 3 && taCondition[lnI - 2].Text == ".")
                    {
                        taMarked.Add(taCondition[lnI - 3].Text.ToLowerInvariant());
                    }
                    else
                    {
                        throw new InvalidOperationException("ORA-00918: column ambiguously defined");
                    }
                }
                else if (loNode.IsGroup && !IsQuery(loNode))
                {
                    llMarked |= MarkedAliases(loNode.Children, taMarked);
                }
            }
            if (llMarked && taCondition.Any(n => n.Is("or")))
            {
                throw new InvalidOperationException("ORA-01719: outer join operator (+) not allowed in operand of OR or IN");
            }
            return llMarked;
        }

        private static List<Node> RemoveMarks(List<Node> taCondition)
        {
            List<Node> laResult = new List<Node>();
            foreach (Node loNode in taCondition)
            {
                if (IsOuterMark(loNode))
                {
                    continue;
                }
                laResult.Add(loNode.IsGroup && !IsQuery(loNode) ? new Node { Children = RemoveMarks(loNode.Children) } : loNode);
            }
            return laResult;
        }
    }
}
