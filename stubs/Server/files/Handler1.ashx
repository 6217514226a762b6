GotoSee placeholder Handler1.ashx
