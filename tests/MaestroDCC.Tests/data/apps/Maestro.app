OnInitialization
MoveToSafePosition
OnPostPick
OnStartOfApplication
Dispense Volume:Single Mix:Bool Plate:String Wait:Time
