/*
 * Connects a Maestro deck layout control to the deck's variable pool. The constructor builds the
 * MaterialHandling form, switches its layout to a Zephyr or Sciclone deck and wires the layout's
 * events to the handlers here. Plate locations are numbered row by row from 1, and the handlers
 * turn them into row and column deck element variables that they add to or look up in
 * m_VariablePool, then raise base-class events. m_MaterialSelected carries a material from a
 * selection or a drag into the drop or delete handler, which uses it and then sets it to null.
 * UpdateAllPositions pushes the pool into the control and rebuilds m_MaterialsPlacedInLayout.
 */
#region USING DIRECTIVES

using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;

using CaliperLifeSciences.Maestro.AEMaestroDeckControl;
using CaliperLifeSciences.iLinkPro.Variables;
using CaliperLifeSciences.iLinkPro.BaseDCC;


using CaliperLifeSciences.Shared.VariablesInterfaces;
using CaliperLifeSciences.Shared.GeneralInterfaces;

using CaliperLifeSciences.Shared.MaterialInterface;
using CaliperLifeSciences.Shared.DeckBasicDefs;
using CaliperLifeSciences.Shared.DCCInterfaces;

#endregion

namespace MaestroDCC
{
    /// <summary>
    /// Plate locations on the deck control and logical positions share one numbering, so the
    /// position arithmetic here needs only the column count of the current deck type.
    /// </summary>
    public class MaterialHandlingController: CBaseDeckElementController
    {
        #region CONSTANTS

        /// <summary>
        /// Deck grid sizes: a Sciclone deck has 4 rows of 5 columns (20 positions) and a Zephyr
        /// deck has 3 rows of 4 columns (12 positions). The column counts drive every conversion
        /// between positions and row and column.
        /// </summary>
        private const Int16 MAX_ROWS_SCICLONE		                = 4;
        private const Int16 MAX_COLUMNS_SCICLONE	                = 5;
        private const Int16 MAX_ROWS_ZEPHYR		                    = 3;
        private const Int16 MAX_COLUMNS_ZEPHYR		                = 4;

        // Sciclone Size 
        private const Int32 NUMBEROFSCICLONE_DECKCOLUMNS            = 5;
        private const Int32 NUMBEROFSCICLONE_DECKROWS               = 4;

        #endregion

        #region PRIVATE MEMBERS

        /// <summary>
        /// Form that hosts the layout control. Left, Top, Width, Height and MaterialLayoutUC all
        /// read from or write to it.
        /// </summary>
        private MaterialHandling m_MaterialHandlingGUI              ;
        /// <summary>
        /// The same layout control as m_MaterialHandlingGUI.ucLayout1, kept by SetupGUI. Every
        /// handler and update in this class goes through this reference.
        /// </summary>
        private CaliperLifeSciences.Maestro.AEMaestroDeckControl.ucLayout m_DeckControl;
        
        /// <summary>
        /// Folder path built from the application base directory with "\Icons\32x32\" appended.
        /// </summary>
        private string ICON_32X32_DIRECTORY                         = AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\Icons\\32x32\\" ;
        
        #endregion

        /// <summary>
        /// The deck type has to be chosen before SetupGUI wires the events, so the layout already
        /// shows the right grid when its first event fires.
        /// </summary>
        public MaterialHandlingController() : base( "MaestroDCC.CDeviceControl" )
        {
            m_MaterialHandlingGUI = new MaterialHandling();

       
            if ( CDeviceControl.TypeIsZephyr )
            {
                // The Zephyr deck is smaller, so the hosting form is shrunk to the layout
                // control's size. The Sciclone branch keeps the form's own size.
                m_MaterialHandlingGUI.ucLayout1.DisplayAsZephyr();

                // change the size of the main control NOT the embedded or emcopassing DeckControl to match the Zephyrs smaller deck
                m_MaterialHandlingGUI.Size =            m_MaterialHandlingGUI.ucLayout1.Size;
            }
            else
                m_MaterialHandlingGUI.ucLayout1.DisplayAsSciclone();

       
            SetupGUI( m_MaterialHandlingGUI.ucLayout1 );
        }
        
        
        /// <summary>
        /// Keeps the control as m_DeckControl and subscribes the five handlers. Calling it twice
        /// would add each handler again, and every event would then run twice.
        /// </summary>
        private void SetupGUI( CaliperLifeSciences.Maestro.AEMaestroDeckControl.ucLayout control)
        {
            m_DeckControl                                           = control;

            control.EventNewDeckItem                                += new CaliperLifeSciences.Maestro.AEMaestroDeckControl.ucLayout.delegateNewDeckItem ( control_EventNewDeckItem );
            control.EventSelectDeckItem                             += new CaliperLifeSciences.Maestro.AEMaestroDeckControl.ucLayout.delegateSelectDeckItem ( control_EventSelectDeckItem );

            control.EventMoveDeckItem                               += new CaliperLifeSciences.Maestro.AEMaestroDeckControl.ucLayout.delegateMoveDeckItem ( control_EventMoveDeckItem );
            control.EventDeleteDeckItem                             += new CaliperLifeSciences.Maestro.AEMaestroDeckControl.ucLayout.delegateDeleteDeckItem(control_EventDeleteDeckItem);
            control.EventEditDeckItem                               += new CaliperLifeSciences.Maestro.AEMaestroDeckControl.ucLayout.delegateEditDeckItem(control_EventEditDeckItem);

        }

        /// <summary>
        /// Only the drop coordinates are passed on. Index and plateLocation are not used.
        /// </summary>
        private void control_EventMoveDeckItem(int Index, int X, int Y, int plateLocation)
        {
            // Throw an event to tell others that a material drag and drop is taking place
            MaterialDragDropComplete ( this, X, Y );

        }

        private void control_EventSelectDeckItem(int plateLocation)
        {

            // The console line is written before the try block, so a location is logged even when
            // the lookup below fails.
            System.Console.WriteLine("Maestro Event_SelectDeckItemEvent Location ="+plateLocation);


            try
            {
                CDeckElementInfo MaterialInformation;
                


                // The direct cast throws InvalidCastException when the item is not a deck element
                // variable, and the catch only logs it. A null item passes through the cast and is
                // skipped by the null check.
                IVVariable v = m_DeckControl.DeckItem(plateLocation);
                IVDeckElementVariable deckElementVariable = (IVDeckElementVariable) v;
                if(deckElementVariable!= null)
                {
                    MaterialInformation = deckElementVariable.Value;
                    // The new Material becomes the shared selection. control_EventNewDeckItem or
                    // control_EventDeleteDeckItem later reads it.
                    m_MaterialSelected = new CaliperLifeSciences.iLinkPro.Variables.Material(v.Designation, "description", MaterialInformation.Consumable);
                
                    System.Console.WriteLine("MaestroDeckController Event_SelectDeckItemEvent: Consumable Being Dragged = " + m_MaterialSelected.Consumable.ConsumableName+" "+m_MaterialSelected.Consumable.Density);

                    // THROW SELECT EVENT TO LINK
                    ThrowEventMaterialSelectedToDrag(Designator, ConvertMaestroRowColumnToLogicalPosition(plateLocation), m_MaterialSelected);
                }

            }
            catch (Exception e)
            {
                System.Console.WriteLine("Exception :" + e.Message + ", " + e.Source);
            }
        }
       
        /// <summary>
        /// Assumes m_MaterialSelected is already set, because its Name and Consumable are read.
        /// Removing the material first keeps the pool from holding it twice. The layout is
        /// refreshed before UpdateAllPositions rebuilds the placed-materials list. The event
        /// reports no other materials, and the selection is cleared at the end.
        /// </summary>
        private void control_EventNewDeckItem(int plateLocation)
        {
            System.Console.WriteLine("MaestroDeckController Event_NewDeckItem : location = "+plateLocation);

            // REMOVE FROM OTHER LAYOUTS OF THE SAME MATERIAL
            RemoveMaterialFromVariablePool(m_VariablePool, m_MaterialSelected);

            // convert the Maestro plate location to a logical position
            Int16 logicalPosition = ConvertMaestroRowColumnToLogicalPosition(plateLocation);

           
            // ADD THE CONSUMABLE TO THE LAYOUTS VARIABLE POOL
            AddConsumableToVariablePool(m_MaterialSelected.Name, m_VariablePool, m_MaterialSelected.Consumable, logicalPosition);

            // Update the Maestro Deck Layout
            m_DeckControl.RefreshLayout();

            // Update the other hardware positions of non-drop units
            UpdateAllPositions();

            // send a message to the ElementPropertiesUC
            ThrowEventMaterialAdded(Designator, logicalPosition, m_MaterialSelected, false, "");

            // Null the pointer to the DragDropMaterial
            m_MaterialSelected = null;
        }
        
       
        
        private void Event_NewDeckItem(int plateLocation)
        {
            
        }

        /// <summary>
        /// Plate locations and logical positions use the same numbering, so this only narrows the
        /// value to Int16.
        /// </summary>
        private Int16 ConvertMaestroRowColumnToLogicalPosition(int plateLocation)
        {
            return (Int16) plateLocation;
        }
        /// <summary>
        /// Returns -1 when the material is not in the pool, and otherwise its position on the
        /// deck, counted row by row from 1.
        /// </summary>
        public override Int16 getLogicalPositionForMaterialInPool(ref IVVariablesPool iMaterialLayout, ref string materialName)
        {
            // Sciclone example: a material at row 3, column 4 gives (3 - 1) * 5 + 4 = 14. On a
            // Zephyr deck the same cell gives 2 * 4 + 4 = 12.
            Int16 logicalPosition = -1;

            // CAST TEMPLATE LAYOUT TO LAYOUT
            VariablePool layoutTemplate = ( VariablePool ) iMaterialLayout;

            CDeckElementInfo materialInformation = null;
                
            Int32 currentPlateLocation = 1;
            materialInformation = GetDeckElementInfoFromCollection(layoutTemplate, materialName);

            if ( materialInformation != null )
            {
                currentPlateLocation = (materialInformation.RowOnDeck - 1) * (CDeviceControl.TypeIsZephyr ? MAX_COLUMNS_ZEPHYR : MAX_COLUMNS_SCICLONE) + materialInformation.ColumnOnDeck;
                // convert the plate location to a logical position
                logicalPosition = ConvertMaestroRowColumnToLogicalPosition(currentPlateLocation);
                
                // A row or column value of 0 or less would give a zero or negative result, which
                // is clamped to position 1 so that only a missing material returns -1.
                if ( logicalPosition <= 0 )
                    logicalPosition = 1;
            }


            return logicalPosition;
        }

        /// <summary>
        /// Inverse of the row-by-row numbering. On a Sciclone deck, position 7 gives row (7 - 1) /
        /// 5 + 1 = 2 and column 7 % 5 = 2. Position 10 gives row 2 with remainder 0, which the
        /// check below turns into column 5. On a Zephyr deck, position 12 gives row 3, column 4.
        /// </summary>
        private void ConvertMaestroLogicalPositionToRowColumn(int logicalPosition, ref int row, ref int column)
        {
            Int16 MAX_COLUMNS = MAX_COLUMNS_SCICLONE;

            if ( CDeviceControl.TypeIsZephyr )
                MAX_COLUMNS = MAX_COLUMNS_ZEPHYR;

            // NOTE, We assume row and column start at 1 
            int rowDivied = (logicalPosition - 1) / MAX_COLUMNS;
            row = rowDivied + 1;

            // The modulo wraps to 0 on the last cell of each row, so the raw value is corrected
            // just below.
            column = logicalPosition % MAX_COLUMNS;

            // catch the edge cases
            if (column == 0)
            {
                // the last position of a row maps to the last column of the deck
                if ( CDeviceControl.TypeIsZephyr )
                    column = MAX_COLUMNS_ZEPHYR;
                else
                    column = MAX_COLUMNS_SCICLONE;
            }
            // Row is 0 only when integer division of a negative position - 1 yields -1, for
            // example a Sciclone position between -4 and 0.
            if (row == 0)
            {
                if ( CDeviceControl.TypeIsZephyr )
                    row = MAX_ROWS_ZEPHYR ;
                else
                    row = MAX_ROWS_SCICLONE;
            }
        }


        private void Event_MoveDeckItem(int Index, int x, int y, int plateLocation)
        {
        }


        private void Event_SelectDeckItemEvent(int plateLocation)
        {
            
        }

        /// <summary>
        /// Joins the consumable's Category, a space, its Density and ".ico" into a file name.
        /// </summary>
        private string getIconNameFromConsumable( CaliperLifeSciences.Shared.Consumables.clsConsumable consumable )
        {
            return consumable.Category + " " + consumable.Density + ".ico";
        }

        /// <summary>
        /// Builds a deck element variable for the consumable at the row and column derived from
        /// logicalPosition, then adds it to the pool under the name in Destination.
        /// </summary>
        private void AddConsumableToVariablePool( string Destination, Object DestinationVariablePool, CaliperLifeSciences.Shared.Consumables.clsConsumable NewConsumable, int logicalPosition)
        {            
            // convert the logical position to a RC position on the layout
            int row = 0;
            int column = 0;

            ConvertMaestroLogicalPositionToRowColumn(logicalPosition, ref row, ref column);

            
            // Each new variable gets a fresh GUID as its own ID. The element info instead carries
            // the consumable's ID.
            string id = System.Guid.NewGuid().ToString ();

            CDeckElementInfo deckElementInfo;
            CDeckElementVariable dev = new CDeckElementVariable();

            string	consumableId	 =	NewConsumable.ConsumableID;
            // Convert.ToInt16 throws OverflowException outside the Int16 range. The deck values
            // here stay within 1 to 5.
            Int16	deckRow		     =	Convert.ToInt16(row);
            Int16 deckColumn	     =	Convert.ToInt16(column);
            // The element type is left at the enum's default value.
            CDeckElementInfo.DeckElements consumableType = default(CDeckElementInfo.DeckElements);
            deckElementInfo		     = new CDeckElementInfo();
            deckElementInfo.RowOnDeck      = deckRow;
            deckElementInfo.ColumnOnDeck   = deckColumn;
            deckElementInfo.ConsumableType = consumableType;
            deckElementInfo.Consumable     = NewConsumable;
            deckElementInfo.ID             = consumableId;
            dev.Value = deckElementInfo;


            dev.Designation = Destination;
            dev.ID          = id;

            // The pool argument is typed as Object and must be a VariablePool, or the cast throws.
            VariablePool layoutTemplate = ( VariablePool ) DestinationVariablePool; 
            layoutTemplate.AddConsumableToVariablePool( dev.Designation, dev ); 

            System.Console.WriteLine("End of AddConsumable to Decklayout");
        }

        /// <summary>
        /// XDeck and YDeck are in the coordinates of the enclosing deck. Subtracting this form's
        /// Left and Top makes them relative to the layout before m_HitArea tests them.
        /// </summary>
        public override void DragDropMaterial(ref float XDeck, ref float YDeck, ref CaliperLifeSciences.Shared.MaterialInterface.IDvMaterial material)
        {
            System.Console.WriteLine("MaestroDeckController : DragDropMaterial, X= " + XDeck.ToString()+", Y="+YDeck.ToString());

            // COnvert to Local -maestro layout coordinates
            float XLocal =  XDeck - Left;
            float YLocal =  YDeck - Top;

           bool dropLocationOntheDeck  = m_HitArea.HitLocation ( XLocal, YLocal );
           if ( dropLocationOntheDeck )
           {
                // save the current consumable selected
                bool useMaterialSelected = true;
                // A material passed in replaces the current selection and stays selected after the
                // drop. With null, the material chosen earlier through control_EventSelectDeckItem
                // is used and then cleared.
                if ( material != null )
                {
                    m_MaterialSelected = material;
                    useMaterialSelected = false;
                }

                // call the non drag and drop method to add the consumable to the decklayout non hardware MaestroGUI collection
                m_DeckControl.DragDropMaterial(ref XLocal, ref YLocal);

                // null the reference
                if ( useMaterialSelected == true )
                    m_MaterialSelected = null;
               
                // Change cursors back to default
                ChangeCursorToDefault( m_DeckControl );
                
           }
        }

        /// <summary>
        /// Called after changes to the pool, such as from control_EventNewDeckItem. Any exception
        /// inside is rethrown wrapped, with the original as its inner exception.
        /// </summary>
        public override void UpdateAllPositions()
        {
            try
            {
                if ( CDeviceControl.TypeIsZephyr )
                {
                    m_DeckControl.DisplayAsZephyr();
                }

                //
                //  UPDATE THE POSITIONS OF THE DECK ELEMENTS
                //
                m_DeckControl.VariablesPoolToUse = m_VariablePool;

                // 20 and 12 are the position counts of the two deck grids (4 x 5 and 3 x 4).
                // Positions are refreshed from 1 up to that count.
                int MAX_POSITIONS = 20 ;

                if ( CDeviceControl.TypeIsZephyr )
                {
                    MAX_POSITIONS = 12;
                }

                for (int counter = 1; counter <= MAX_POSITIONS; counter++)
                {
                    m_DeckControl.UpdatePosition(counter);
                }

                //
                // POPULATE THE MATERIAL DROPDOWN COMBOBOX
                //
                List<IVVariable> variablesCollection    = ((VariablePool) m_VariablePool).GetAllVariables();
                
                int variablesCollectionCount            = variablesCollection.Count;

                // The list is rebuilt from scratch on each call, so it mirrors the pool at this
                // moment.
                m_MaterialsPlacedInLayout.Clear();

                if (variablesCollectionCount > 0 )
                {
                    for (int counter = 0; counter < variablesCollectionCount; counter++)
                    {
                        IVVariable deckElementVariable              = variablesCollection[counter];
                        System.Console.WriteLine("Deck Element Found = " + deckElementVariable.Designation);
                        // Every variable in the pool is cast to a deck element variable. Any other
                        // kind of variable throws and ends up in the wrapping exception below.
                        IVDeckElementVariable myDeckElementVariable = (IVDeckElementVariable) deckElementVariable;

                        CDeckElementInfo materialInformation        = myDeckElementVariable.Value;
                        string position     = "";
                        Int16 row           = materialInformation.RowOnDeck;
                        Int16 col           = materialInformation.ColumnOnDeck;

                        // The row becomes a letter and the column stays a number, so row 2, column
                        // 3 is labelled "B3".
                        position            = "" + ConvertNumberToAlpha(row - 1) + col;


                        Material nextMaterialInLayout                                       = new Material(deckElementVariable.Designation, "", materialInformation.Consumable, "Position " + position.ToString() );

                        m_MaterialsPlacedInLayout.Add(nextMaterialInLayout);
                    }
                }
            }
            catch (Exception exception)
            {
                throw new Exception("Displaying the Material in each position of the Maestro deck.", exception);
            }
        
        }

        /// <summary>
        /// number is a zero-based letter index: 0 gives 'A'. Any value outside 0 to 25 throws
        /// IndexOutOfRangeException.
        /// </summary>
        private char ConvertNumberToAlpha( int number)
        {
            string Data = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            return Data[number];
        }

        /// <summary>
        /// Inclusive bounds check against this form's rectangle, in the same coordinates as Left
        /// and Top. The bitwise &amp; evaluates all four comparisons.
        /// </summary>
        public override bool HitLocation(ref float X, ref float Y)
        {
            bool isInside = false;

            // IF INSIDE THE MAESTRO SELECTED LAYOUT, SEE IF A DROP ON A DECK POSITION
            if ( X >= Left & X <= Left + Width & Y >= Top & Y <= Top + Height )
            {

                System.Console.WriteLine("MaestroDeckController:  Hit ME!!!");

                isInside = true; 
            }

            return isInside;
        }

        public override float Left
        {
            get
            {
                return m_MaterialHandlingGUI.Left;
            }
            // Float positions are truncated to whole pixels, so a value of 10.7 becomes 10.
            set
            {
                m_MaterialHandlingGUI.Left = (int) value;
            }
		}
      
        public override float Top
        {
            get
            {
                return m_MaterialHandlingGUI.Top;
            }
            set
            {
                m_MaterialHandlingGUI.Top = (int) value;
            }
		}
       
		/// <summary>
		/// Width and Height come from the form and have no setter. On a Zephyr deck they reflect
		/// the size set in the constructor.
		/// </summary>
		public override float Width
        {
			get
            {
                return m_MaterialHandlingGUI.Width;
            }
		}

		public override float Height
        {
			get
            {
                return m_MaterialHandlingGUI.Height;
            }
		}
        
		
		/// <summary>
		/// Exposes the hosting form itself, typed as object.
		/// </summary>
		public override object MaterialLayoutUC
        {
			get
            {
                return m_MaterialHandlingGUI;
            }
		}

        /// <summary>
        /// setupCalibration is not used here. Setup only shows the layout's label with this
        /// controller's Designator.
        /// </summary>
        public override void Setup( ref IDvSetupCalibration setupCalibration)
        {

            // Make the Labels Visible                                
            m_DeckControl.LabelVisible = true;

            // Set the text in the lable
            m_DeckControl.LabelText = Designator;

        }

        /// <summary>
        /// Materials at the target cell are collected before the moved material is removed, so a
        /// material moved onto its own cell is listed among the others. The float position is
        /// truncated to an int, so 7.9 targets position 7.
        /// </summary>
        public override void AddOrMoveMaterialInLayout(ref IVVariablesPool layoutVariablePool, ref string layoutName, ref float materialLogicalPosition, ref CaliperLifeSciences.Shared.MaterialInterface.IDvMaterial material)
        {
            base.AddOrMoveMaterialInLayout(ref layoutVariablePool, ref layoutName, ref materialLogicalPosition, ref material);

            // GET ANY EXISTING MATERIAL LOGICAL POSITION
            SortedList materialsListed = this.GetMaterialsAtThisPosition(layoutVariablePool, (int)materialLogicalPosition);

            // REMOVE FROM OTHER LAYOUTS OF THE SAME MATERIAL
            RemoveMaterialFromVariablePool(layoutVariablePool, material);
            
            // ADD THE CONSUMABLE TO THE LAYOUTS VARIABLE POOL
            AddConsumableToVariablePool(material.Name, layoutVariablePool, material.Consumable, (int)materialLogicalPosition );
            
            // send event to non-dcc subscribers
            string otherMaterials = "";
            bool isMaterialsFound;

            // FORMAT A STRING LIST OF ALL MATERIALS ALREADY FOUND ON THIS DECK
            if (materialsListed.Count > 0 )
            {
                // Each name is added with a leading ", ", so two names yield ", first, second".
                // Subscribers receive the string as built.
                foreach( System.Collections.DictionaryEntry material1 in materialsListed )
                {
                    Material nextMaterial = ( Material ) material1.Value;

                    otherMaterials += ", " + nextMaterial.Name;
                }
                isMaterialsFound = true;
            }
            else
            {
                // WE FOUND NONE
                otherMaterials = "";
                isMaterialsFound = false;
            }

            // SEND THE EVENT
            ThrowEventMaterialAdded(Designator, (int)materialLogicalPosition, material, isMaterialsFound, otherMaterials );

        }

        /// <summary>
        /// Gets all materials at the position's row and column, keyed by name.
        /// Two materials with the same name make SortedList.Add throw.
        /// </summary>
        private SortedList GetMaterialsAtThisPosition(Object variablePool, int logicalPosition)
        {
            // convert the logical position to a RC position on the layout
            int row = 0;
            int column = 0;

            ConvertMaestroLogicalPositionToRowColumn(logicalPosition, ref row, ref column);
            
            // get all the matetials in this position
            SortedList materialsFound = new SortedList();

            List<IVVariable> variablesCollection = ((VariablePool) variablePool).GetAllVariables();
            int variablesCollectionCount = variablesCollection.Count;

            // Also empties m_MaterialsPlacedInLayout. After this call the list stays empty until
            // UpdateAllPositions runs again.
            m_MaterialsPlacedInLayout.Clear();

            if (variablesCollectionCount > 0)
            {
                for (int currentVariableCounter = 0; currentVariableCounter < variablesCollectionCount; currentVariableCounter++)
                {
                    IVVariable deckElementVariable = GetDeckElementVariableFromCollection(variablesCollection, currentVariableCounter);
                    CDeckElementInfo materialInformation = GetDeckElementInfoFromCollection(variablesCollection, currentVariableCounter);
                                        
                    // get the positions mapped backed to r c
                    int rowPosition = materialInformation.RowOnDeck;
                    // A material matches only when both its row and its column equal those derived
                    // from logicalPosition.
                    if ( rowPosition == row && materialInformation.ColumnOnDeck == column )
                    {
                        // Unlike UpdateAllPositions, the position text here holds only the row
                        // number.
                        Material nextMaterialInLayout = new Material(deckElementVariable.Designation, "", materialInformation.Consumable, "Position " + rowPosition.ToString());
                        materialsFound.Add(nextMaterialInLayout.Name, nextMaterialInLayout);
                    }
                }
            }

            return materialsFound;
        }

        private IVVariable GetDeckElementVariableFromCollection(List<IVVariable> variablesCollection, Int32 currentVariableCounter)
        {
            return variablesCollection[currentVariableCounter];
        }

        /// <summary>
        /// Throws InvalidCastException if the item at that index is not a deck element variable.
        /// </summary>
        private CDeckElementInfo GetDeckElementInfoFromCollection(List<IVVariable> variablesCollection, Int32 currentVariableCounter)
        {
            IVDeckElementVariable myDeckElementVariable = ( IVDeckElementVariable ) GetDeckElementVariableFromCollection(variablesCollection, currentVariableCounter);
            return myDeckElementVariable.Value;
        }



        /// <summary>
        /// If no variable matches this location and name, an m_MaterialSelected left over from an
        /// earlier selection is used instead. If none was set, nothing happens.
        /// </summary>
        private void control_EventDeleteDeckItem(string instrumentName, int plateLocation, string materialName, bool isRemoveFromCurrentLocation)
        {
           
            CDeckElementInfo MaterialInformation;
            IVVariable deckElementVariable;

            // Convert the Maestro Location to a non-2d (on off) value
            Int16 currentMaestroCoordinates = (Int16)plateLocation;

            // The lookup needs both the location and the material's designation, so two materials
            // sharing a cell are told apart by name.
            deckElementVariable = GetDeckElementVariableFromLocationNumber(currentMaestroCoordinates, m_VariablePool, materialName);
            if (deckElementVariable != null)
            {
                MaterialInformation = ((IVDeckElementVariable)deckElementVariable).Value;
                m_MaterialSelected = new CaliperLifeSciences.iLinkPro.Variables.Material(deckElementVariable.Designation, "MyMaterialDescription", MaterialInformation.Consumable);
            }

            if ( m_MaterialSelected != null)
            {
                // When the material is not being removed from its current location, the handler
                // only closes out the drag. The -9999 coordinates are passed as the drop point.
                if (isRemoveFromCurrentLocation == true)
                {
                    // REMOVE THIS MATERIAL FROM ALL INSTRUCTIONS THAT USE THIS LOCATION
                    RemoveRackFromAllInstructions(m_MaterialSelected.Name, plateLocation);

                    // CALLS THE INCOME CONSUMABLE 
                    RemoveMaterialFromPlateLocator(Designator, plateLocation, m_MaterialSelected);

                    // REMOVE THE NAME FROM THE CONTEXT MENU
                    m_DeckControl.DeleteMaterialNameFromContextMenu(m_MaterialSelected.Name, plateLocation);
                }
                else
                {
                    // the drop was outside the material layout, so signal the drag and drop as complete
                    MaterialDragDropComplete(new object(), -9999, -9999 ); 
                }

                // null out the m_MaterialSelected
                m_MaterialSelected = null;

                // The selection is cleared before the cursor reset, so a failure in the cursor
                // walk still leaves no stale selection.
                ChangeCursorToDefault( m_DeckControl );
           }


        }

        /// <summary>
        /// Returns early when no pool is loaded. An unmatched location and name pair does nothing.
        /// </summary>
        private void control_EventEditDeckItem(string instrumentName, int plateNumber, string materialName)
        {
            if ( m_VariablePool == null)
                return;

            IVVariable deckElementVariable;

            // Convert the Maestro Location to a non-2d (on off) value
            Int16 currentMaestroCoordinates = (Int16) plateNumber;

            deckElementVariable = GetDeckElementVariableFromLocationNumber( currentMaestroCoordinates, m_VariablePool, materialName);
            if (deckElementVariable != null)
            {
                CDeckElementInfo MaterialInformation = ( ( IVDeckElementVariable) deckElementVariable ).Value;
                IDvMaterial MaterialSelected = new CaliperLifeSciences.iLinkPro.Variables.Material(deckElementVariable.Designation, "MyMaterialDescription", MaterialInformation.Consumable);
                

              
                EditMaterialFromPlateLocator(Designator, plateNumber, MaterialSelected);

            }


          
        }
        
        /// <summary>
        /// Returns the first variable whose recomputed position and designation both match. Zephyr
        /// example: row 3, column 2 gives 2 * 4 + 2 = 10. Any exception, including a failed cast,
        /// is logged and yields null.
        /// </summary>
        private IVVariable GetDeckElementVariableFromLocationNumber(Int16 location, Object variablePool, string materialName)
        {
            IVVariable myVariableFound = null;

            try
            {
                List<IVVariable> variablesCollection = ((VariablePool) variablePool).GetAllVariables();

                int variablesCollectionCount = variablesCollection.Count;

                if (variablesCollectionCount > 0)
                {
                    for (int counter = 0; counter < variablesCollectionCount; counter++)
                    {
                        IVVariable deckElementVariable = variablesCollection[counter];
                        System.Console.WriteLine("\t\t\t\tDeck Element Found = " + deckElementVariable.Designation);
                        IVDeckElementVariable myDeckElementVariable = (IVDeckElementVariable) deckElementVariable;
                        
                        CDeckElementInfo materialInformation        = myDeckElementVariable.Value;

                        Int32 MAX_COLUMNS                           = MAX_COLUMNS_SCICLONE;
                        int column                                  = materialInformation.ColumnOnDeck;

                        if ( CDeviceControl.TypeIsZephyr )
                        {
                            MAX_COLUMNS                             = MAX_COLUMNS_ZEPHYR;
                        }

                        int combined                                = (materialInformation.RowOnDeck - 1) * MAX_COLUMNS + column;

                        if (combined == location && deckElementVariable.Designation == materialName )
                        {
                            myVariableFound = deckElementVariable;
                            break;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                System.Console.WriteLine(exception.Message + exception.Source);
            }


            return myVariableFound;
        }

        private void RemoveRackFromAllInstructions(string MaterialName, Int32 plateLocation)
        {
            Type theType;
            // Looks up the type first by COM ProgID. It then falls back to a case-insensitive
            // Type.GetType lookup that returns null instead of throwing; without an
            // assembly-qualified name, that lookup searches only the calling assembly and
            // mscorlib.
            theType = Type.GetTypeFromProgID(@"SystemLayout.DeckLayoutsUC");

            if (theType == null)
            {
                theType = Type.GetType(@"SystemLayout.DeckLayoutsUC", false, true);
            }

            if (theType == null)
                return;

            // Only a static non-public method matches. If the type or the method is not found, the
            // removal is skipped without any error.
            MethodInfo mi = theType.GetMethod("RemoveMaterialFromInstructionVarPool", BindingFlags.Static | BindingFlags.NonPublic);

            if (mi == null)
                return;

            // The arguments are passed as the material name and the boxed plate location, in that
            // order.
            mi.Invoke(null, new object[2] { MaterialName, plateLocation });
        }

        /// <summary>
        /// Needs at least three ancestors above the control, because the parent chain is
        /// dereferenced without null checks.
        /// </summary>
        private void ChangeCursorToDefault(Control control)
        {
            if (control == null)
                return;


            // SET THIS TEST CONTROLS CURSOR TO DEFAULT IF THAT CONTROL
            Cursor.Current  = Cursors.Default;
            control.Cursor  = Cursor.Current;

            // TEST PARENT
            control.Parent.Cursor = control.Cursor;
            control.Parent.Parent.Cursor = control.Cursor;
            control.Parent.Parent.Parent.Cursor = control.Cursor;


            // WINDOWS LEVEL BASED POPUPS, MANUALLY CHECK EACH ONE TO REVERT BACK TO DEFAULT CURSOR 
            foreach( Control control1 in control.Parent.Parent.Controls )
            {
                control1.Cursor = control.Cursor;

                foreach( Control control2 in control1.Parent.Controls )
                {
                    control2.Cursor = control.Cursor;

                    foreach ( Control control3 in control2.Controls )
                    {
                        control3.Cursor = control.Cursor;

                        foreach (Control control4 in control3.Controls)
                        {
                            control4.Cursor = control.Cursor;

                            foreach (Control control5 in control4.Controls)
                            {
                                control5.Cursor = control.Cursor;
                                foreach (Control control6 in control5.Controls)
                                {
                                    control6.Cursor = control.Cursor;

                                    foreach (Control control7 in control6.Controls)
                                    {
                                        control7.Cursor = control.Cursor;
                                    }
                                }
                            }
                        }
                    }
                }
            }
           
        }
    }
}
