/*
 * Creates a label sheet in a new visible Word instance through COM interop. A 16-by-9 table holds
 * labels in the odd columns, with narrow spacer columns between them. Each order position fills
 * the next slot after the _emptySets slots that are skipped. Column widths, row heights and page
 * margins are set at the end, in centimetres converted to points. The document is left open in
 * Word and is not saved.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Word;
using Color = System.Drawing.Color;
using ColorTranslator = System.Drawing.ColorTranslator;
using Path = System.IO.Path;
using Range = Microsoft.Office.Interop.Word.Range;

namespace BelteLor
{
    class WordPrinter
    {
        private readonly BelteLor.Classes.Order _order;
        /// <summary>
        /// These are the five label columns, giving 16 × 5 = 80 label slots per sheet.
        /// </summary>
        private readonly List<int> _dataColumns = new List<int> { 1, 3, 5, 7, 9 };
        private readonly List<int> _spaceColumns = new List<int> { 2, 4, 6, 8 };
        private const int RowCount = 16;
        private const int ColCount = 9;
        private readonly int _emptySets;
        private readonly bool _isEnglish;
        /// <summary>
        /// 72 points per inch divided by 2.54 cm per inch gives about 28.35 points per cm.
        /// </summary>
        const float CmToPoint = 28.346457f;
        public WordPrinter(BelteLor.Classes.Order order, int emptySets, bool isEnglish)
        {
            _order = order;
            _emptySets = emptySets;
            _isEnglish = isEnglish;
        }

        public void ExportLabels()
        {
            object oMissing = System.Reflection.Missing.Value;

            Application wordApp = (Application)Activator.CreateInstance(
                Marshal.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")) ?? typeof(ApplicationClass));
            wordApp.Visible = true; 
            Document wordDoc = wordApp.Documents.Add(ref oMissing, ref oMissing, ref oMissing, ref oMissing);
            wordDoc.Paragraphs.SpaceAfter = 0;
            wordDoc.Paragraphs.SpaceBefore = 0;


            Tables tables = wordDoc.Tables; 
            Table table = tables.Add(wordDoc.Range(), RowCount, ColCount, ref oMissing, ref oMissing);


            int column = 0, positionNumber = 0;

            foreach (var position in _order.positions)
            {

                positionNumber++;
                // idx is a 1-based slot number counted row by row. Positions plus _emptySets must
                // stay within 80, or rowIdx passes row 16.
                int idx = positionNumber + _emptySets;

                // For example, with 7 empty slots the first position gets idx 8, row ceil(8 / 5) =
                // 2, and 8 % 5 = 3 maps it to column 5.
                int rowIdx = Convert.ToInt32(Math.Ceiling(idx / 5.0));
                switch (idx % 5)
                {
                    case 1:
                        column = 1;
                        break;
                    case 2:
                        column = 3;
                        break;
                    case 3:
                        column = 5;
                        break;

                    case 4:
                        column = 7;
                        break;
                    case 0:
                        column = 9;
                        break;
                } 

                Cell tableCell = wordDoc.Tables[1].Cell(rowIdx, column);
                // A paragraph is added so that the cell has a first paragraph whose range receives
                // the text.
                tableCell.Range.Paragraphs.Add(ref oMissing);

                Range range = tableCell.Range.Paragraphs[1].Range;

                // The "\n" characters split the text into separate lines inside the cell.
                range.Text = "Art-Nr. " + position.ArticleNumber + "\nZeile\n";
                range.Text += position.Get_Article().Size + " mm\n";
                if (_isEnglish)
                {
                    range.Text += position.Get_Article().Waregroup.WgNameEn + "\n";
                    range.Text += position.Get_Article().Color.ColorNameEn + "\n";
                    range.Text += position.Amount + " " + position.Get_Article().Unit.UnitNameEn;
                }
                else
                {
                    range.Text += position.Get_Article().Waregroup.WgName + "\n";
                    range.Text += position.Get_Article().Color.ColorName + "\n";
                    range.Text += position.Amount + " " + position.Get_Article().Unit.UnitName;
                }

                range.Font.Size = 6;
                range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;

                // Formatting goes by Word's word index: ranges of at most four words turn all
                // white. Longer ranges get green, underlined 7 pt words 1 to 5, words 6 to 8
                // shrunk to white 2 pt, and everything bold.
                if (range.Words.Count <= 4)
                {
                    for (int i = 1; i <= range.Words.Count; i++)
                    {
                        range.Words[i].Font.Fill.ForeColor.RGB = ColorTranslator.ToOle(Color.FromArgb(255, 255, 255)); 
                    }

                }
                else
                {
                    for (int i = 1; i <= 5; i++)
                    {
                        range.Words[i].Font.Fill.ForeColor.RGB = ColorTranslator.ToOle(Color.FromArgb(115, 151, 81));
                        range.Words[i].Font.Underline = WdUnderline.wdUnderlineSingle;
                        range.Words[i].Font.Size = 7; 
                    }

                    for (int i = 6; i <= 8; i++)
                    {
                        range.Words[i].Font.Size = 2;
                        range.Words[i].Font.Fill.ForeColor.RGB = ColorTranslator.ToOle(Color.FromArgb(255, 255, 255));
                    }
                     
                    for (int i = 1; i <= range.Words.Count; i++)
                    {
                        range.Words[i].Font.Bold = 1;
                    }                         

                    // The logo comes from Resources under the working directory. It is inserted
                    // inline and then converted to a floating shape so that Left and Top can place
                    // it in the cell.
                    Shape shape = tableCell.Range.InlineShapes.AddPicture(Environment.CurrentDirectory + "\\Resources\\LOGO.jpg", Type.Missing, Type.Missing, Type.Missing).ConvertToShape();

                    shape.Left = ConvertCmToPoint(0); 
                    shape.Top = ConvertCmToPoint(0.1f);
                    shape.Width = ConvertCmToPoint(0.6f);
                    shape.Height = shape.Width;
                    if (positionNumber == _order.positions.Count)
                    {
                        shape.Top = ConvertCmToPoint(0.1f);
                    }


                }

            }

            // Setting a width through row 1's cell applies to the whole column. The five labels at
            // 3.56 cm and four gaps at 0.254 cm give a table 18.816 cm wide.
            for (int i = 1; i <= ColCount; i++)
            {
                if (_dataColumns.Contains(i))
                    table.Cell(1,i).Column.Width = ConvertCmToPoint(3.56f);
                else if(_spaceColumns.Contains(i))
                    table.Cell(1, i).Column.Width = ConvertCmToPoint(0.254f);
            }
            
            for (int i = 1; i <= RowCount; i++)
            { 

                // The height is set through each row's first cell. Sixteen rows of 1.69 cm make
                // 27.04 cm, plus the 1.4 cm top margin.
                table.Cell(i, 1).Height = ConvertCmToPoint(1.69f);
            }

            wordDoc.PageSetup.TopMargin = ConvertCmToPoint(1.4f);
            wordDoc.PageSetup.BottomMargin = ConvertCmToPoint(0f);
            wordDoc.PageSetup.RightMargin = ConvertCmToPoint(1.1f);
            wordDoc.PageSetup.LeftMargin = ConvertCmToPoint(1.3f);


        }

        private float ConvertCmToPoint(float cm)
        {
            // For example, 1.69 cm × 28.346457 ≈ 47.9 points.
            return cm * CmToPoint;
        }
    }
}
