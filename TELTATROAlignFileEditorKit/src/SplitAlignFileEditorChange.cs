/*
 * Splits one Source or Target cell's text at a display-character index into two cells. The second
 * cell is the target cell given, or the address one row below the original when none is given. The
 * constructor snapshots the original content into CellData. Do builds two tokenized strings,
 * divides the tags between them and writes both cells. Undo appends the second half back onto the
 * first and blanks the second cell.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.TextUtilitiesKit;

namespace TELTATRO.AlignFileEditorKit
{
    public class SplitAlignFileEditorChange : AlignFileEditorChange
    {
		private DataGridCell mOriginalCell;
		private DataGridCell mNewCell;
		private int mSplitIndex;

        public SplitAlignFileEditorChange(DataGridViewCell source, DataGridViewCell target, int splitindex)
		{
			mOriginalCell = ComputeAddress(source);
			CellData[mOriginalCell] = source.Tag ?? source.Value ?? string.Empty;

			if (target == null)
				mNewCell = new DataGridCell(mOriginalCell.RowNumber + 1, mOriginalCell.ColumnNumber);
			else
				mNewCell = ComputeAddress(target);

			mSplitIndex = splitindex;
			GridView = source.DataGridView as CustomDataGridView;
        }

		public override void Do()
        {
			ITokenizedString t = CellData[mOriginalCell] as ITokenizedString;

			string firstText = t.DisplayString.Substring(0, mSplitIndex);
			string secondText = t.DisplayString.Substring(mSplitIndex, t.DisplayString.Length - mSplitIndex);

			var firstTags = new List<ITagToken>();
			var secondTags = new List<ITagToken>();

			ITokenizedString first;
			ITokenizedString second;

			if (t.Tags.Count > 0)
			{
				// avoid match between token end and half string 
				int adj = 0;
				// splitter maps the display index into ComparisonString. Each tag match whose
				// index, minus the matches already counted, is at or before mSplitIndex pushes
				// splitter one further. A tag sitting right at the split therefore stays in the
				// first half.
				int splitter = mSplitIndex;
				MatchCollection matches = TagHelpers.TokenRegex.Matches(t.ComparisonString);
				foreach (Match m in matches)
				{
					if (m.Index - adj <= mSplitIndex)
					{
						adj++;
						splitter++;
					}
				}

				string decoded1 = t.ComparisonString.Substring(0, splitter);
				string decoded2 = t.ComparisonString.Substring(splitter);

				int count1 = TagHelpers.TokenRegex.Matches(decoded1).Count;
				int count2 = TagHelpers.TokenRegex.Matches(decoded2).Count;

				// Tags are taken in order: the first count1 go to the first half and the next
				// count2 to the second. Each is cloned, so the halves do not share token objects
				// with the original.
				for (int i = 0; i < count1; i++)
					firstTags.Add(t.Tags[i].Clone() as ITagToken);

				for (int i = count1; i < count1 + count2; i++)
					secondTags.Add(t.Tags[i].Clone() as ITagToken);

				first = new TokenizedString(decoded1, firstTags);
				((TokenizedString)first).UpdateLocationsAfterSplit();
				second = new TokenizedString(decoded2, secondTags);
				((TokenizedString)second).UpdateLocationsAfterSplit();
			}
			else
			{
				first = new TokenizedString(firstText);
				second = new TokenizedString(secondText);
			}
			
			// CellData is updated along with the cells so that Undo reads the two halves produced
			// here.
			CellData[mOriginalCell] = first;
			CellData[mNewCell] = second;

			SetCell(mOriginalCell, first);
			SetCell(mNewCell, second);

			GridView.Invalidate();
		}

		public override void Undo()
        {
			// Rejoins the halves by appending the second to the first. The result becomes the
			// original cell's content, and the second cell is left empty.
			ITokenizedString s1 = CellData[mOriginalCell] as ITokenizedString;
			ITokenizedString s2 = CellData[mNewCell] as ITokenizedString;

			ITokenizedString s = s1.Append(s2);
			CellData[mOriginalCell] = s;

			SetCell(mOriginalCell, s);
			SetCell(mNewCell, string.Empty);

			GridView.Invalidate();
        }
	}
}
