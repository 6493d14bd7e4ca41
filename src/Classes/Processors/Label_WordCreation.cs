/*
 * Builds a Word label sheet for an order. It copies a template .docx, fills one table cell per
 * order position with an article-number heading and four bold detail lines, saves the copy and
 * opens it with the shell's default handler. A running counter that starts at emptySets picks each
 * cell: the row is the counter divided by five, and the column is one of the even indexes 0 to 8,
 * so each row holds five labels. isEnglish chooses between the English and default names for ware
 * group, color and unit.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.IO;

namespace BelteLor.Classes.Processors
{
    internal class Label_WordCreation
    {


        //Einstellungen:
        static string TemplatePath = "Templates/Labelprint Template.docx";
        /// <summary>
        /// Relative path, so it resolves against the working directory, and each call overwrites
        /// the previous output.
        /// </summary>
        static string TargetPath = "_LabelDocument.docx";
        public static void CreateLabelFile(Order order, int emptySets = 0, bool isEnglish = false)
        {

            // Edits go only to the copy, so the template itself is never changed.
            File.Copy(TemplatePath, TargetPath, true);

            using (WordprocessingDocument wordDoc = WordprocessingDocument.Open(TargetPath, true))
            {
                MainDocumentPart mainPart = wordDoc.MainDocumentPart!;
                // Only the first table in the body is filled. If there is none, the unchanged copy
                // is still saved and opened.
                Table table = mainPart.Document.Body!.Elements<Table>().FirstOrDefault()!;

                if (table != null)
                {
                    // Skips label slots that are already used on the sheet. For example, emptySets
                    // 7 gives row 7/5 = 1 and column 7%5 = 2 → 4.
                    int count = emptySets;

                    foreach (var position in order.positions)
                    {

                        // A count beyond the table's rows or columns makes ElementAt throw
                        // ArgumentOutOfRangeException.
                        TableCell cell = table.Elements<TableRow>().ElementAt(GetRowFromCount(count)).Elements<TableCell>().ElementAt(GetColumnFromCount(count));
                        // Removes the template's placeholder text but keeps the cell's own
                        // properties.
                        cell.RemoveAllChildren<Paragraph>();

                        ParagraphProperties horizontalCenterJustification = new ParagraphProperties();
                        horizontalCenterJustification.Justification = new Justification() { Val = JustificationValues.Center };

                        Paragraph oneParagraph = new Paragraph(
                            new Run(
                                new Text("ArtNr. " + position.ArticleNumber)
                                )
                            );
                        // ParagraphProperties must be the first child of a paragraph, hence
                        // PrependChild rather than Append.
                        oneParagraph.PrependChild(horizontalCenterJustification);

                        Run run = oneParagraph.Elements<Run>().First();
                        RunProperties runProperties1 = run.Elements<RunProperties>().FirstOrDefault()!;
                        // A freshly built Run has no RunProperties, so this branch always creates
                        // them ahead of the Text.
                        if (runProperties1 == null)
                        {
                            runProperties1 = new RunProperties();
                            run.PrependChild(runProperties1);
                        }

                        RunFonts runFonts1 = new RunFonts() { Ascii = "Calibri", HighAnsi = "Calibri" };
                        runProperties1.Append(runFonts1);
                        // FontSize is measured in half-points, so "14" gives 7 pt here and "12"
                        // gives 6 pt in the detail lines.
                        FontSize fontSize1 = new FontSize() { Val = "14" };
                        runProperties1.Append(fontSize1);

                        // Hex RGB value without a leading '#'.
                        var color2 = new DocumentFormat.OpenXml.Wordprocessing.Color() { Val = "739751" };
                        runProperties1.Append(color2);
                        runProperties1.Underline = new Underline() { Val = UnderlineValues.Single };

                        cell.Append(oneParagraph);

                        // Called before any of the Get_Article lookups in the loop below.
                        position.Get_ArticleData();

                        // Four detail lines: index 0 is the size in mm, 1 the ware group, 2 the
                        // color, and 3 the amount with its unit. The default arm is never reached.
                        for (int i = 0; i <= 3; i++)
                        {
                            Paragraph paragraph2 = new Paragraph();

                            ParagraphProperties horizontalCenterJustification2 = new ParagraphProperties();
                            horizontalCenterJustification2.Justification = new Justification() { Val = JustificationValues.Center };


                            switch (i)
                            {
                                case 0:
                                    paragraph2.AppendChild(new Run(new Text(position.Get_Article()!.Size + " mm")));
                                    break;
                                case 1:
                                    string wgname = "";
                                    if (isEnglish) wgname = position.Get_Article()!.Waregroup.WgNameEn;
                                    else wgname = position.Get_Article()!.Waregroup.WgName;
                                    paragraph2.AppendChild(new Run(new Text(wgname)));
                                    break;
                                case 2:
                                    string cname = "";
                                    if (isEnglish) cname = position.Get_Article()!.Color.ColorNameEn;
                                    else cname = position.Get_Article()!.Color.ColorName;
                                    paragraph2.AppendChild(new Run(new Text(cname)));
                                    break;
                                case 3:
                                    string uname = "";
                                    if (isEnglish) uname = position.Get_Article()!.Unit.UnitNameEn;
                                    else uname = position.Get_Article()!.Unit.UnitName;
                                    paragraph2.AppendChild(new Run(new Text(position.Amount + " " + uname)));
                                    break;
                                default:
                                    break;
                            }

                            // Prepended after the run is added, so the properties still end up
                            // before it.
                            paragraph2.PrependChild(horizontalCenterJustification2);

                            Run run2 = paragraph2.Elements<Run>().First();
                            RunProperties runProperties2 = run2.Elements<RunProperties>().FirstOrDefault()!;
                            if (runProperties2 == null)
                            {
                                runProperties2 = new RunProperties();
                                run2.PrependChild(runProperties2);
                            }

                            runProperties2.Bold = new Bold();

                            RunFonts runFonts2 = new RunFonts() { Ascii = "Calibri", HighAnsi = "Calibri" };
                            runProperties2.Append(runFonts2);
                            FontSize fontSize2 = new FontSize() { Val = "12" };
                            runProperties2.Append(fontSize2);


                            cell.Append(paragraph2);

                        }

                        count++;
                    }
                }

                // Saved inside the using block so the file is written and closed before it is
                // opened below.
                mainPart.Document.Save();
            }

            Process fileopener = new Process();
            // UseShellExecute lets the .docx path open in its associated application instead of
            // being started as an executable.
            fileopener.StartInfo = new ProcessStartInfo(TargetPath) { UseShellExecute = true };
            fileopener.Start();
        }

        /// <summary>
        /// Maps the position within a row to even column indexes, so odd columns are never written.
        /// For a negative count the remainder is negative and falls to the default arm, giving
        /// column 0.
        /// </summary>
        private static int GetColumnFromCount(int count)
        {
            return (count % 5) switch
            {
                0 => 0,
                1 => 2,
                2 => 4,
                3 => 6,
                4 => 8,
		        _ => 0,
            };
        }
        private static int GetRowFromCount(int count)
        {
            // For a non-negative count this equals integer division by five. For example, count 12
            // gives row 2.
            return Convert.ToInt32(Math.Floor(Convert.ToDecimal(count) / 5));
        }
    }
}
