/*
 * Turns XML label specifications into one string per specification: the text of its first label
 * section. The public method deserializes each string as TSpecification and picks the ZPL, EPL or
 * PDF path by testing the type of the sequence. It then casts the sequence to the generic
 * specification interface and hands it to a lazy iterator. The iterator calls the
 * per-specification reader, which takes the first fragment and returns its field data text (ZPL)
 * or data (EPL). A PDF specification returns an empty string.
 */
using BRIVOTEC.Desktop.Common.Helpers;
using BRIVOTEC.Desktop.Common.Interfaces;
using BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Fragments;
using BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Specification;
using BRIVOTEC.Desktop.Common.LabelPrinting.PDF.Fragments;
using BRIVOTEC.Desktop.Common.LabelPrinting.PDF.Specification;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Specification;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRIVOTEC.Desktop.Common.Extensions
{
    public static class LabelSpecificationExtensions
    {
        public static IEnumerable<string> PobierzNumeryRPWZSpecyfikacjiEtykiet<TSpecification>(
            this IEnumerable<string> xmlSpecifications) where TSpecification : class, ILabelSpecification
        {
            // Select is deferred, so deserialization and any error it raises happen only when the
            // caller enumerates the result.
            IEnumerable<TSpecification> specifications = xmlSpecifications.Select(x => XMLSerializerHelper<TSpecification>.DeserializeModelFromText(x));
            // The test matches on the element type TSpecification, because IEnumerable<T> is
            // covariant. Any type that matches none of the three branches throws
            // NotImplementedException.
            if (specifications is IEnumerable<ZPLLabelSpecification> zplSpecifications)
            {
                return PobierzNumeryRPWZSpecyfikacjiEtykiet<ZPLCodeFragmentBase>(zplSpecifications.Cast<ILabelSpecification<ZPLCodeFragmentBase>>());
            }
            else if (specifications is IEnumerable<EPLLabelSpecification> eplSpecifications)
            {
                return PobierzNumeryRPWZSpecyfikacjiEtykiet<EPLCodeFragmentBase>(eplSpecifications.Cast<ILabelSpecification<EPLCodeFragmentBase>>());
            }
            else if (specifications is IEnumerable<PDFLabelSpecification> pdfSpecifications)
            {
                return PobierzNumeryRPWZSpecyfikacjiEtykiet<PDFPageFragment>(pdfSpecifications.Cast<ILabelSpecification<PDFPageFragment>>());
            }
            else throw new NotImplementedException(typeof(TSpecification).Name);
        }

        private static string PobierzRPWZSpecyfikacjiEtykiety<TSpecificationFragment>(ILabelSpecification<TSpecificationFragment> specification)
            where TSpecificationFragment : class
        {
            TSpecificationFragment firstFragment = specification.LabelSections.FirstOrDefault();

            // An empty LabelSections list throws here, while the result is being enumerated, not
            // when the public method is called.
            if (firstFragment == null)
            {
                throw new ArgumentNullException("fragment");
            }

            if (specification is ZPLLabelSpecification)
            {
                ZPLCodeFragmentBase zplFragment = firstFragment as ZPLCodeFragmentBase;
                return zplFragment.FieldData.Text;
            }
            else if (specification is EPLLabelSpecification)
            {
                EPLCodeFragmentBase eplFragment = firstFragment as EPLCodeFragmentBase;
                return eplFragment.Data;
            }
            else if (specification is PDFLabelSpecification)
            {
                // PDF specifications yield an empty string, so the output still has one entry per
                // input specification.
                return string.Empty;
            }
            else throw new NotImplementedException(typeof(TSpecificationFragment).Name);
        }

        /// <summary>
        /// Lazy iterator that gives one result per specification, in input order; nothing runs
        /// until enumeration.
        /// </summary>
        private static IEnumerable<string> PobierzNumeryRPWZSpecyfikacjiEtykiet<TSpecificationFragment>(IEnumerable<ILabelSpecification<TSpecificationFragment>> specifications)
            where TSpecificationFragment : class
        {
            foreach (ILabelSpecification<TSpecificationFragment> specification in specifications)
            {
                yield return PobierzRPWZSpecyfikacjiEtykiety(specification);
            }
        }
    }
}
