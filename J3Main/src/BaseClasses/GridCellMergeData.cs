/*
 * Holds three lists of grid field names for cell merging: key fields, target fields, and key
 * fields to skip. The constructor swaps any null argument for an empty list.
 */
using DevExpress.Xpf.Grid;
using System.Collections.Generic;

namespace J3Main.BaseClasses
{
	public class GridCellMergeData
  {
    public List<string> MergeKeyFields { get; set; }    
    public List<string> MergeTargetFields { get; set; }

    /// <summary>
    /// dataGridControl_Normal_RowCellClick 호출 시 고정 필드의 Width 조정을 하고자 할 때 KeyField 리스트에 예외 필드를 자주적으로 작성할 수 있으나
    /// 예외) prod rider 의 경우 pr_mcode, pr_pcode 가 고정으로 뭉쳐서 한번만 클릭해도 되게 구현 되어 있으므로 하나가 잡히면 해당 그리드의 모든 필드가 잡히게 되니 이를 방지, 예외를 생성하고자 함
    /// </summary>
    public List<string> MergeKeySkipFields { get; set; }
    
    public GridCellMergeData(List<string> _keyFields, List<string> _targetFields, List<string> _skipFields)
    {
      MergeKeyFields = _keyFields;
      MergeTargetFields = _targetFields;
      MergeKeySkipFields = _skipFields;
      // Null arguments become new empty lists, so all three properties are non-null right after
      // construction. Lists that are passed in are kept by reference, not copied.
      if (MergeKeyFields == null)
      {
        MergeKeyFields = new List<string>();
      }
      if (MergeTargetFields == null)
      {
        MergeTargetFields = new List<string>();
      }
      if (MergeKeySkipFields == null)
      {
        MergeKeySkipFields = new List<string>();
      }
    }
  }
}
