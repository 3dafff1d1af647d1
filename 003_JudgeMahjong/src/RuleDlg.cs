/*
 * Adds no members, so it inherits all behavior from RuleAndWorkFlowDlg unchanged.
 */
using UnityEngine;

public class RuleDlg : RuleAndWorkFlowDlg {
}
