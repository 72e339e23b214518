Wash
Dispense
