/*
 * Data source a table view queries for its item count and for each item's object and size.
 */
using UnityEngine;

public interface aeTableViewDataInterface
{
	 GameObject GetTableItemObject(int index, aeUITableViewComponent table_view);
	    
	 Vector2 GetTableItemSize(int index, aeUITableViewComponent table_view);
	
	 int GetTableItemCount(aeUITableViewComponent table_view);
}
