using System;
using UnityEngine;

/// <summary>
/// Binds each shelf slot's DressUpItem to its data record, using the slot GameObject's name as the
/// numeric item Id. A name that is not an integer makes int.Parse throw; an Id with no match leaves
/// Data null.
/// </summary>
public class ItemArrangement : MonoBehaviour 
{
    private Transform ShoesCategory;

    // one layer or no layer of p_item
    public void ArrangeSingleLayerItems(CharacterDressType type)
    {
        // for shoes, only arrange the shoes on the cushianImg bottom layer
        if (type == CharacterDressType.SHOES)
        {
            // Shoe cushions sit two levels above this Content transform, so they are reached
            // through the grandparent rather than by iterating children.
            ShoesCategory = transform.parent.parent;

            // The three cushion slots are bound by fixed path and fixed Id; renaming Cushion0-2 or
            // their children makes Find return null and GetComponent throw.
            ShoesCategory.Find("Cushion1/71").GetComponent<DressUpItem>().Data = DressUpDataCollection.m_pszData.Find
                ( pData => 
                    {
                        return pData.Id == 71;
                    } 
                );
            ShoesCategory.Find("Cushion2/156").GetComponent<DressUpItem>().Data = DressUpDataCollection.m_pszData.Find
                (
                    pData =>
                    {
                        return pData.Id == 156;
                    }
                );
            ShoesCategory.Find("Cushion0/158").GetComponent<DressUpItem>().Data = DressUpDataCollection.m_pszData.Find
                (
                    pData =>
                    {
                        return pData.Id == 158;
                    }
                );
        }

        // Walks exactly two levels: groups under Content, then the slots inside each group. Deeper
        // nesting is handled per type below.
        for (int i = 0; i < transform.childCount; i++)
        {
            for (int j = 0; j < transform.GetChild(i).childCount; j++)
            {
                // For shoes, only groups whose name contains "Rack" are bound here; any other
                // group is skipped because the cushions were bound above.
                if (type == CharacterDressType.SHOES)  //shoes
                {
                    // store shelf item data, except the cushionImg(set in above court)

                    if( transform.GetChild(i).name.Contains("Rack") )
                        transform.GetChild(i).GetChild(j).GetComponent<DressUpItem>().Data = DressUpDataCollection.m_pszData.Find
                            (pData =>
                                {
                                    // The lambda reads i and j when Find evaluates it, which
                                    // happens synchronously inside this iteration, so the indices
                                    // are still current.
                                    return pData.Id == int.Parse(transform.GetChild(i).GetChild(j).name); // item name of active state object
                                }
                            );
                }
                else if (type == CharacterDressType.BAGS) //bags
                {
                    transform.GetChild(i).GetChild(j).GetComponent<DressUpItem>().Data = DressUpDataCollection.m_pszData.Find
                    (pData =>
                        {
                            return pData.Id == int.Parse(transform.GetChild(i).GetChild(j).name); // item name of active state object
                        }
                    );
                }
                else if (type == CharacterDressType.JEWELS) //jewel
                {
                    // Jewel slots keep their item one level deeper, so both the component and the
                    // Id come from the first child of each slot.
                    transform.GetChild(i).GetChild(j).GetChild(0).GetComponent<DressUpItem>().Data = DressUpDataCollection.m_pszData.Find
                    (pData =>
                        {
                            return pData.Id == int.Parse(transform.GetChild(i).GetChild(j).GetChild(0).name);  // item name of active state object
                        }
                    );
                }
				else //skirts leggins hats
				{
                    // For skirts, leggings and hats, the Id comes from the slot name, but the
                    // DressUpItem sits on its child named "Image".
                    transform.GetChild(i).GetChild(j).FindChild("Image").GetComponent<DressUpItem>().Data = DressUpDataCollection.m_pszData.Find
                    (pData =>
				        {
					        return pData.Id == int.Parse( transform.GetChild(i).GetChild(j).name ); // item name of active state object
				        }
                    );
                }
            }
        }
    }
    

    // two layers of p_item
    public void ArrangeTwoLayerItems(string FolderName)
    {
        // FolderName is not read; binding is the same name-to-Id lookup for every two-layer shelf.
        for (int i = 0; i < transform.childCount; i++)
        {
            for (int j = 0; j < transform.GetChild(i).childCount; j++)
            {
                
                // assign the p_item with their own name which is a int::Data.Id
				transform.GetChild(i).GetChild(j).GetComponent<DressUpItem>().Data = DressUpDataCollection.m_pszData.Find
				(pData =>
				 	{
					    return pData.Id == int.Parse( transform.GetChild(i).GetChild(j).name ); // item name of active state object
				    }
                );
            }
        }
    }
}
