/*
 * Plain data classes for a column-mapping exchange. The request carries a table's headers and rows
 * plus target fields and hints, and the response lists which column each field maps to, with a
 * confidence score.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Windows;

namespace CallaVel.BaseClasses
{
    #region [STRUCT ColumnMapping]
    public class ColumnMappingTarget
    {
        public string field { get; set; }
        public string label { get; set; }
    }
    public class ColumnMappingHint
    {
        public string header { get; set; }
        public string field { get; set; }
    }
    /// <summary>
    /// When serialised with Newtonsoft.Json defaults, the keys are these lowercase and snake_case
    /// property names exactly as written.
    /// </summary>
    public class ColumnMappingRequest
    {
        public List<string> headers { get; set; }
        public List<List<string>> rows { get; set; }

        public List<int> taken_columns { get; set; }
        public List<ColumnMappingTarget> targets { get; set; }
        public List<ColumnMappingHint> hints { get; set; }
    }
    /// <summary>
    /// column is an int index and confidence a double; the class enforces no range on either.
    /// </summary>
    public class ColumnMappingItem
    {
        public string field { get; set; }
        public int column { get; set; }
        public double confidence { get; set; }
    }
    public class ColumnMappingResponse
    {
        public List<ColumnMappingItem> mappings { get; set; }
    }
    /// <summary>
    /// Holds a success flag, mappings and an error message. Nothing in the class keeps these three
    /// fields consistent with each other.
    /// </summary>
    public class ColumnMappingApiResult
    {
        public bool success { get; set; }
        public List<ColumnMappingItem> mappings { get; set; }
        public string errorMessage { get; set; }
    }
    #endregion
}
