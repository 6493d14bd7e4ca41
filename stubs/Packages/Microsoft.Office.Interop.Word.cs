// Stand-in for Microsoft.Office.Interop.Word, which no registry here serves: Word is a host program
// that these machines lack and there is no COM here. It holds the types and members that
// WordPrinter calls, and a plain in-memory Word (ApplicationClass and the classes below it) that
// keeps what WordPrinter sets: no layout, rendering or printing.
using System;
using System.Collections.Generic;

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

    public class ApplicationClass : Application
    {
        /// <summary>
        /// Every document that the stand-in opened: its form of the Word window a user would see.
        /// </summary>
        public static readonly List<Document> OpenDocuments = new List<Document>();
        public bool Visible { get; set; }
        public Documents Documents { get; } = new DocumentsClass();
    }

    public class DocumentsClass : Documents
    {
        /// <summary>
        /// All four arguments are ignored and the new document is always blank, whereas Word builds
        /// it from the given template.
        /// </summary>
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            var document = new DocumentClass();
            ApplicationClass.OpenDocuments.Add(document);
            return document;
        }
    }

    public class DocumentClass : Document
    {
        public Paragraphs Paragraphs { get; } = new ParagraphsClass();
        public Tables Tables { get; } = new TablesClass();
        public PageSetup PageSetup { get; } = new PageSetupClass();
        /// <summary>
        /// Each call returns a new empty range that is not tied to the document, so text set on it
        /// is lost; in Word, Document.Range spans the document's content.
        /// </summary>
        public Range Range() => new RangeClass();
    }

    public class PageSetupClass : PageSetup
    {
        public float TopMargin { get; set; }
        public float BottomMargin { get; set; }
        public float RightMargin { get; set; }
        public float LeftMargin { get; set; }
    }

    public class TablesClass : Tables
    {
        private readonly List<Table> _tables = new List<Table>();
        public Table this[int Index] => _tables[Index - 1];

        /// <summary>
        /// The range and behaviour arguments are ignored and the table is not placed anywhere in
        /// the document, unlike Word, which inserts it at the range.
        /// </summary>
        public Table Add(Range Range, int NumRows, int NumColumns, ref object DefaultTableBehavior, ref object AutoFitBehavior)
        {
            var table = new TableClass(NumRows, NumColumns);
            _tables.Add(table);
            return table;
        }
    }

    public class TableClass : Table
    {
        private readonly Cell[,] _cells;

        public TableClass(int rows, int columns)
        {
            _cells = new Cell[rows, columns];
            for (int column = 0; column < columns; column++)
            {
                var shared = new ColumnClass();
                for (int row = 0; row < rows; row++)
                    _cells[row, column] = new CellClass(shared);
            }
        }

        /// <summary>
        /// Rows and columns count from 1 as in Word; a cell outside the table throws.
        /// </summary>
        public Cell Cell(int Row, int Column) => _cells[Row - 1, Column - 1];
    }

    public class CellClass : Cell
    {
        public CellClass(Column column)
        {
            Column = column;
        }

        public Range Range { get; } = new RangeClass();
        public Column Column { get; }
        public float Height { get; set; }
    }

    public class ColumnClass : Column
    {
        public float Width { get; set; }
    }

    public class ParagraphsClass : Paragraphs
    {
        /// <summary>
        /// A new document or cell holds one empty paragraph, as in Word.
        /// </summary>
        private readonly List<Paragraph> _paragraphs = new List<Paragraph> { new ParagraphClass() };
        /// <summary>
        /// These values are only stored, unlike Word, which applies them to every paragraph in the
        /// collection.
        /// </summary>
        public float SpaceAfter { get; set; }
        public float SpaceBefore { get; set; }
        public Paragraph this[int Index] => _paragraphs[Index - 1];

        /// <summary>
        /// The range argument is ignored and the paragraph is appended at the end, whereas Word
        /// adds it before the given range.
        /// </summary>
        public Paragraph Add(ref object Range)
        {
            var paragraph = new ParagraphClass();
            _paragraphs.Add(paragraph);
            return paragraph;
        }
    }

    public class ParagraphClass : Paragraph
    {
        /// <summary>
        /// The range is separate from its cell's range, so text set here does not change
        /// Cell.Range.Text, unlike Word, where the two overlap.
        /// </summary>
        public Range Range { get; } = new RangeClass();
    }

    public class ParagraphFormatClass : ParagraphFormat
    {
        public WdParagraphAlignment Alignment { get; set; }
    }

    public class RangeClass : Range
    {
        private string _text = "";
        private Paragraphs _paragraphs;
        private Words _words;

        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                _words = null;
            }
        }

        public Font Font { get; } = new FontClass();
        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormatClass();
        public Paragraphs Paragraphs => _paragraphs ??= new ParagraphsClass();
        public Words Words => _words ??= new WordsClass(_text);
        public InlineShapes InlineShapes { get; } = new InlineShapesClass();
    }

    /// <summary>
    /// The whitespace-separated words of a range's text, each a range of its own.
    /// </summary>
    public class WordsClass : Words
    {
        private readonly List<Range> _words = new List<Range>();

        public WordsClass(string text)
        {
            // Splitting on whitespace keeps punctuation attached and drops spaces, whereas Word
            // counts punctuation as separate words and includes trailing spaces in each word.
            foreach (var word in text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                _words.Add(new RangeClass { Text = word });
        }

        public int Count => _words.Count;
        public Range this[int Index] => _words[Index - 1];
    }

    public class FontClass : Font
    {
        public float Size { get; set; }
        public int Bold { get; set; }
        public WdUnderline Underline { get; set; }
        public FillFormat Fill { get; } = new FillFormatClass();
    }

    public class FillFormatClass : FillFormat
    {
        public ColorFormat ForeColor { get; } = new ColorFormatClass();
    }

    public class ColorFormatClass : ColorFormat
    {
        public int RGB { get; set; }
    }

    public class InlineShapesClass : InlineShapes
    {
        public readonly List<InlineShapeClass> Pictures = new List<InlineShapeClass>();

        /// <summary>
        /// Records the picture's file name; the file itself is not read.
        /// </summary>
        public InlineShape AddPicture(string FileName, object LinkToFile, object SaveWithDocument, object Range)
        {
            var picture = new InlineShapeClass { FileName = FileName };
            Pictures.Add(picture);
            return picture;
        }
    }

    public class InlineShapeClass : InlineShape
    {
        public string FileName { get; set; }
        public Shape Shape { get; } = new ShapeClass();
        public Shape ConvertToShape() => Shape;
    }

    public class ShapeClass : Shape
    {
        public float Left { get; set; }
        public float Top { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
    }
}
