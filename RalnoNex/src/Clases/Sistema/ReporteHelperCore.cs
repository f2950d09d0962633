/*
 * Edits HTML report templates as plain strings. Each tag method finds the first opening and first
 * closing marker, either <name> or the commented <!--<name>--> form, and removes, extracts or
 * replaces the span from the start of the opening marker to the end of the closing one.
 * AplicarReplaces fills placeholders in order, and MakeDetailSubstitutionsOnTemplate repeats a
 * commented detail block once per row with alternating row classes. When markers are not found,
 * the template comes back unchanged.
 */
using System;
using System.Collections.Generic;
using RalnoNex.Clases.POCOS;

namespace RalnoNex.Clases.Sistema;

public static class ReporteHelperCore
{
    public static string QutarContenidoTag(string nombreTag, string templateHtml)
    {
        string tagInicial = String.Format("<{0}>", nombreTag);
        string tagFinal = String.Format("</{0}>", nombreTag);
        int indiceTagInicial = templateHtml.IndexOf(tagInicial);
        // The end index points just past the closing marker, so the removed span includes both
        // markers; with "<div><pie>x</pie></div>" the span runs from 5 to 17 and the result is
        // "<div></div>".
        int indiceTagFinal = templateHtml.IndexOf(tagFinal) < 0 ? -1 : templateHtml.IndexOf(tagFinal) + tagFinal.Length;
        // Both indices must be above zero, so a marker at the very start of the template counts as
        // not found. If the closing marker appears before the opening one, the count is negative
        // and Remove throws ArgumentOutOfRangeException.
        if (indiceTagInicial > 0 &&
            indiceTagFinal > 0)
        {
            return templateHtml.Remove(indiceTagInicial, indiceTagFinal - indiceTagInicial);
        }
        return templateHtml;
    }

    /// <summary>
    /// Same removal, but the caller gives both markers verbatim, for blocks not delimited by
    /// &lt;name&gt;…&lt;/name&gt;.
    /// </summary>
    public static string QutarContenidoTagEspecial(string tagInicial, string tagFinal, string templateHtml)
    {
        int indiceTagInicial = templateHtml.IndexOf(tagInicial);
        int indiceTagFinal = templateHtml.IndexOf(tagFinal) < 0 ? -1 : templateHtml.IndexOf(tagFinal) + tagFinal.Length;
        if (indiceTagInicial > 0 &&
            indiceTagFinal > 0)
        {
            return templateHtml.Remove(indiceTagInicial, indiceTagFinal - indiceTagInicial);
        }
        return templateHtml;
    }

    public static string ObtenerContenidoTag(string nombreTag, string templateHtml, bool esComentario = false)
    {
        string tagInicial = String.Empty;
        string tagFinal = String.Empty;
        if (!esComentario)
        {
            tagInicial = String.Format("<{0}>", nombreTag);
            tagFinal = String.Format("</{0}>", nombreTag);
        }
        else
        {
            tagInicial = String.Format("<!--<{0}>-->", nombreTag);
            tagFinal = String.Format("<!--</{0}>-->", nombreTag);
        }
        int indiceTagInicial = templateHtml.IndexOf(tagInicial);
        int indiceTagFinal = templateHtml.IndexOf(tagFinal) < 0 ? -1 : templateHtml.IndexOf(tagFinal) + tagFinal.Length;
        if (indiceTagInicial > 0 &&
            indiceTagFinal > 0)
        {
            // Returns the block including its markers; when either marker is missing it returns
            // the whole template rather than an empty string.
            return templateHtml.Substring(indiceTagInicial, indiceTagFinal - indiceTagInicial);
        }
        return templateHtml;
    }

    public static string ReemplazarContenidoTag(string nombreTag,
                                                string templateHtml,
                                                string nuevoContenido,
                                                bool esComentario = false)
    {
        string tagInicial = String.Empty;
        string tagFinal = String.Empty;
        if (!esComentario)
        {
            tagInicial = String.Format("<{0}>", nombreTag);
            tagFinal = String.Format("</{0}>", nombreTag);
        }
        else
        {
            tagInicial = String.Format("<!--<{0}>-->", nombreTag);
            tagFinal = String.Format("<!--</{0}>-->", nombreTag);
        }
        int indiceTagInicial = templateHtml.IndexOf(tagInicial);
        int indiceTagFinal = templateHtml.IndexOf(tagFinal) < 0 ? -1 : templateHtml.IndexOf(tagFinal) + tagFinal.Length;
        if (indiceTagInicial > 0 &&
            indiceTagFinal > 0)
        {
            // The markers are removed along with the content, and the new content is inserted
            // where the opening marker began.
            return templateHtml.Remove(indiceTagInicial, indiceTagFinal - indiceTagInicial).Insert(indiceTagInicial, nuevoContenido);
        }
        return templateHtml;
    }

    public static string AplicarReplaces(string template, List<Tupla2<string, string>> replaces)
    {
        var resultado = template;
        foreach (Tupla2<string, string> replace in replaces)
        {
            // Each pair replaces every occurrence in list order, so later pairs also see text
            // produced by earlier ones.
            resultado = resultado.Replace(replace.Item1, replace.Item2);
        }
        return resultado;
    }

    public static string MakeDetailSubstitutionsOnTemplate(List<List<Tupla2<string, string>>> detailSubstitutions, string reportTemplate, string detailTagTemplate)
    {

        var detailTagTemplateInicio = reportTemplate.IndexOf(String.Format("<!--<{0}>-->", detailTagTemplate));
        var detailTagTemplateFinal = reportTemplate.IndexOf(String.Format("<!--</{0}>-->", detailTagTemplate));
        // Here index 0 is accepted, unlike in the tag methods above.
        if (detailTagTemplateInicio < 0 || detailTagTemplateFinal < 0)
            return reportTemplate;
        // The slice starts at the opening marker and stops before the closing one, so each copy
        // carries the opening marker while the single closing marker stays in the template.
        var detailTagTemplatePedazoReplazar = reportTemplate.Substring(detailTagTemplateInicio, detailTagTemplateFinal - detailTagTemplateInicio);
        string pedazoReemplazarAlimpiado = String.Empty;
        bool enPar = false;

        foreach (List<Tupla2<string, string>> itemDetail in detailSubstitutions)
        {
            pedazoReemplazarAlimpiado += detailTagTemplatePedazoReplazar;
            // Rows alternate starting with filaimpar: three rows give filaimpar, filapar,
            // filaimpar.
            if (enPar)
            {
                pedazoReemplazarAlimpiado = pedazoReemplazarAlimpiado.Replace("filaclass", "filapar");
            }
            else
            {
                pedazoReemplazarAlimpiado = pedazoReemplazarAlimpiado.Replace("filaclass", "filaimpar");
            }

            foreach (Tupla2<string, string> replace in itemDetail)
            {
                // Replacements run over the whole accumulated text, not just the new copy, so a
                // placeholder left unfilled in one row is filled by a later row's values.
                pedazoReemplazarAlimpiado = pedazoReemplazarAlimpiado.Replace(replace.Item1, replace.Item2);
            }
            enPar = !enPar;
        }

        // With an empty row list, the detail block is removed and nothing is inserted in its
        // place.
        reportTemplate = reportTemplate.Remove(detailTagTemplateInicio, detailTagTemplateFinal - detailTagTemplateInicio);
        return reportTemplate.Insert(detailTagTemplateInicio, pedazoReemplazarAlimpiado);
    }

}
