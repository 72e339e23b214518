OnInitialization
MoveToSafePosition
OnPostPick
OnPostPlace
OnStartOfApplication
OnEndOfApplication
Dispense Volume:Single Mix:Bool Plate:String Wait:Time
Wash Cycles:Single
