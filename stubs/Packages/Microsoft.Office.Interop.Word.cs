// Stand-in for Microsoft.Office.Interop.Word, which no registry here serves: Word is a host program
// that these machines lack and there is no COM here, so this holds only the types and members that
// WordPrinter calls, with no behaviour.
namespace Microsoft.Office.Interop.Word
{
    public enum WdParagraphAlignment
    {
        wdAlignParagraphLeft = 0,
        wdAlignParagraphCenter = 1
    }

    public enum WdUnderline
    {
        wdUnderlineNone = 0,
        wdUnderlineSingle = 1
    }

    public interface Application
    {
        bool Visible { get; set; }
        Documents Documents { get; }
    }

    public interface Documents
    {
        Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible);
    }

    public interface Document
    {
        Paragraphs Paragraphs { get; }
        Tables Tables { get; }
        PageSetup PageSetup { get; }
        Range Range();
    }

    public interface PageSetup
    {
        float TopMargin { get; set; }
        float BottomMargin { get; set; }
        float RightMargin { get; set; }
        float LeftMargin { get; set; }
    }

    public interface Tables
    {
        Table this[int Index] { get; }
        Table Add(Range Range, int NumRows, int NumColumns, ref object DefaultTableBehavior, ref object AutoFitBehavior);
    }

    public interface Table
    {
        Cell Cell(int Row, int Column);
    }

    public interface Cell
    {
        Range Range { get; }
        Column Column { get; }
        float Height { get; set; }
    }

    public interface Column
    {
        float Width { get; set; }
    }

    public interface Paragraphs
    {
        float SpaceAfter { get; set; }
        float SpaceBefore { get; set; }
        Paragraph this[int Index] { get; }
        Paragraph Add(ref object Range);
    }

    public interface Paragraph
    {
        Range Range { get; }
    }

    public interface ParagraphFormat
    {
        WdParagraphAlignment Alignment { get; set; }
    }

    public interface Range
    {
        string Text { get; set; }
        Font Font { get; }
        ParagraphFormat ParagraphFormat { get; }
        Paragraphs Paragraphs { get; }
        Words Words { get; }
        InlineShapes InlineShapes { get; }
    }

    public interface Words
    {
        int Count { get; }
        Range this[int Index] { get; }
    }

    public interface Font
    {
        float Size { get; set; }
        int Bold { get; set; }
        WdUnderline Underline { get; set; }
        FillFormat Fill { get; }
    }

    public interface FillFormat
    {
        ColorFormat ForeColor { get; }
    }

    public interface ColorFormat
    {
        int RGB { get; set; }
    }

    public interface InlineShapes
    {
        InlineShape AddPicture(string FileName, object LinkToFile, object SaveWithDocument, object Range);
    }

    public interface InlineShape
    {
        Shape ConvertToShape();
    }

    public interface Shape
    {
        float Left { get; set; }
        float Top { get; set; }
        float Width { get; set; }
        float Height { get; set; }
    }
}
