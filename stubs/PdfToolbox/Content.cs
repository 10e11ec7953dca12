// Stand-in for the content part of the PDF toolbox (TalvoDor.FourHeights.PdfToolbox.Pdf.Content)
// that PdfParser calls, through PDFsharp's content reader. A page's content is read as elements in
// order: a text element for each BT..ET block (one removable fragment for each text showing
// operator), a group for each q..Q block, and one element for every other operator. Only the
// members PdfParser calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;

namespace TalvoDor.FourHeights.PdfToolbox.Pdf.Content
{
    public enum UngroupingSelection
    {
        None,
        SafelyUngroupable,
        All
    }

    public class Content
    {
        private readonly PdfPage _page;
        private List<ContentElement> _elements;
        internal PdfDictionary SourceResources;

        internal Content(PdfPage page)
        {
            _page = page;
        }

        internal Content()
        {
            _elements = new List<ContentElement>();
        }

        internal List<ContentElement> Elements
        {
            get
            {
                if (_elements == null)
                {
                    int index = 0;
                    _elements = Parse(ContentReader.ReadContent(_page), ref index, _page.Elements.GetDictionary("/Resources"), null);
                }
                return _elements;
            }
        }

        internal byte[] ToBytes()
        {
            var sequence = new CSequence();
            Elements.ForEach(e => e.WriteTo(sequence));
            return sequence.ToContent();
        }

        /// <summary>
        /// Reads elements up to the end, or, inside a group, up to its Q.
        /// </summary>
        private static List<ContentElement> Parse(CSequence sequence, ref int index, PdfDictionary resources, GroupElement group)
        {
            var elements = new List<ContentElement>();
            while (index < sequence.Count)
            {
                if (!(sequence[index++] is COperator op))
                    continue;
                if (op.Name == "Q" && group != null)
                {
                    group.End = op;
                    return elements;
                }
                if (op.Name == "q")
                {
                    var inner = new GroupElement(resources) { Begin = op };
                    inner.Group.Content._elements = Parse(sequence, ref index, resources, inner);
                    elements.Add(inner);
                }
                else if (op.Name == "BT")
                {
                    var text = new TextElement(resources);
                    text.Operators.Add(op);
                    while (index < sequence.Count && (text.Operators.Count == 1 || ((COperator)text.Operators.Last()).Name != "ET"))
                        if (sequence[index++] is COperator textOp)
                            text.Operators.Add(textOp);
                    text.Text = new Text(text);
                    elements.Add(text);
                }
                else
                {
                    elements.Add(new OtherElement(resources, op));
                }
            }
            return elements;
        }
    }

    public abstract class ContentElement
    {
        internal readonly PdfDictionary Resources;

        internal ContentElement(PdfDictionary resources)
        {
            Resources = resources;
        }

        internal abstract void WriteTo(CSequence sequence);

        internal abstract ContentElement Copy();

        /// <summary>
        /// A deep copy, to be written into the document; the resources it uses are copied with the page.
        /// </summary>
        public static ContentElement Copy(Document document, ContentElement element)
        {
            return element.Copy();
        }
    }

    internal class OtherElement : ContentElement
    {
        private readonly COperator _operator;

        internal OtherElement(PdfDictionary resources, COperator op) : base(resources)
        {
            _operator = op;
        }

        internal override void WriteTo(CSequence sequence) => sequence.Add(_operator);

        internal override ContentElement Copy() => new OtherElement(Resources, _operator.Clone());
    }

    public class TextElement : ContentElement
    {
        internal readonly List<COperator> Operators = new List<COperator>();

        internal TextElement(PdfDictionary resources) : base(resources)
        {
        }

        public Text Text { get; internal set; }

        internal override void WriteTo(CSequence sequence) => Operators.ForEach(sequence.Add);

        internal override ContentElement Copy()
        {
            var copy = new TextElement(Resources);
            copy.Operators.AddRange(Operators.Select(o => o.Clone()));
            copy.Text = new Text(copy);
            return copy;
        }
    }

    /// <summary>
    /// The fragments of a text element; removing one removes its text showing operator.
    /// </summary>
    public class Text
    {
        private readonly TextElement _element;
        private readonly List<TextFragment> _fragments;

        internal Text(TextElement element)
        {
            _element = element;
            _fragments = element.Operators.Where(o => o.Name == "Tj" || o.Name == "TJ" || o.Name == "'" || o.Name == "\"")
                .Select(o => new TextFragment(o)).ToList();
        }

        public int Count => _fragments.Count;

        public TextFragment this[int index] => _fragments[index];

        public void RemoveAt(int index)
        {
            _element.Operators.Remove(_fragments[index].Operator);
            _fragments.RemoveAt(index);
        }
    }

    public class TextFragment
    {
        internal readonly COperator Operator;

        internal TextFragment(COperator op)
        {
            Operator = op;
            var text = new StringBuilder();
            foreach (CObject operand in op.Operands)
            {
                if (operand is CString single)
                    text.Append(single.Value);
                else if (operand is CArray array)
                    foreach (CObject part in array)
                        if (part is CString partString)
                            text.Append(partString.Value);
            }
            Text = text.ToString();
        }

        public string Text { get; }
    }

    public class Group
    {
        public Content Content { get; } = new Content();
    }

    /// <summary>
    /// A q..Q block and the elements inside it.
    /// </summary>
    public class GroupElement : ContentElement
    {
        internal COperator Begin;
        internal COperator End;

        internal GroupElement(PdfDictionary resources) : base(resources)
        {
        }

        public Group Group { get; } = new Group();

        internal override void WriteTo(CSequence sequence)
        {
            sequence.Add(Begin);
            Group.Content.Elements.ForEach(e => e.WriteTo(sequence));
            if (End != null)
                sequence.Add(End);
        }

        internal override ContentElement Copy()
        {
            var copy = (GroupElement)CopyWithoutContent(null, this);
            copy.Group.Content.Elements.AddRange(Group.Content.Elements.Select(e => e.Copy()));
            return copy;
        }

        public static GroupElement CopyWithoutContent(Document document, GroupElement group)
        {
            return new GroupElement(group.Resources) { Begin = group.Begin.Clone(), End = group.End?.Clone() };
        }
    }

    public class ContentExtractor : IEnumerable<ContentElement>
    {
        private readonly Content _content;

        public ContentExtractor(Content content)
        {
            _content = content;
        }

        /// <summary>
        /// Kept for the caller; groups are always handed out whole.
        /// </summary>
        public UngroupingSelection Ungrouping { get; set; }

        public IEnumerator<ContentElement> GetEnumerator() => _content.Elements.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Appends elements to a content; the page that holds it takes the resources they use.
    /// </summary>
    public class ContentGenerator : IDisposable
    {
        private readonly Content _content;

        public ContentGenerator(Content content, bool prepend)
        {
            _content = content;
        }

        public void AppendContentElement(ContentElement element)
        {
            _content.Elements.Add(element);
            _content.SourceResources = _content.SourceResources ?? element.Resources;
        }

        public void Dispose()
        {
        }
    }
}
