/*
 * Chooses which prize artwork to show for a list of prizes. It hides all nine images, checks which
 * of five type strings appear in the list, and then turns on a matching set. Gamechips and gold
 * each have their own image, and a combined image replaces both when both appear. Ticket images
 * normally use their plain version but switch to an "and" version next to the combined image.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrizesImagePanel : MonoBehaviour
{
    [SerializeField]
    private GameObject _gamechipsImage;
    
    [SerializeField]
    private GameObject _goldImage;
    
    [SerializeField]
    private GameObject _gamechipsGoldImage;
    
    [SerializeField]
    private GameObject _bronzeTicketImage;
    
    [SerializeField]
    private GameObject _silverTicketImage;
    
    [SerializeField]
    private GameObject _goldenTicketImage;
    
    [SerializeField]
    private GameObject _andBronzeTicketImage;
    
    [SerializeField]
    private GameObject _andSilverTicketImage;
    
    [SerializeField]
    private GameObject _andGoldenTicketImage;
    
    public void UpdatePrizesImage(List<CashGrindPrize> prizes)
    {
        ResetPrizesImage();
        // FindIndex returns -1 when nothing matches, so duplicate prizes count once and an empty
        // list leaves every image hidden.
        bool hasGold = prizes.FindIndex((CashGrindPrize x) => x.type == "gift_points") > -1;
        bool hasGamechips = prizes.FindIndex((CashGrindPrize x) => x.type == "gc") > -1;
        bool hasBronzeTicket = prizes.FindIndex((CashGrindPrize x) => x.type == "bronze_ticket") > -1;
        bool hasSilverTicket = prizes.FindIndex((CashGrindPrize x) => x.type == "silver_ticket") > -1;
        bool hasGoldenTicket = prizes.FindIndex((CashGrindPrize x) => x.type == "golden_ticket") > -1;
        // Example: gc with golden_ticket shows the gamechips image and the plain golden ticket,
        // while gc, gift_points and bronze_ticket show the combined image and the "and" bronze
        // ticket.
        bool hasGamechipsAndGold = hasGamechips && hasGold;
        _gamechipsImage.SetActive(hasGamechips && !hasGold);
        _goldImage.SetActive(hasGold && !hasGamechips);
        _gamechipsGoldImage.SetActive(hasGamechipsAndGold);
        // The ticket flags are checked one by one, so several ticket images can be active at the
        // same time.
        _bronzeTicketImage.SetActive(hasBronzeTicket && !hasGamechipsAndGold);
        _silverTicketImage.SetActive(hasSilverTicket && !hasGamechipsAndGold);
        _goldenTicketImage.SetActive(hasGoldenTicket && !hasGamechipsAndGold);
        _andBronzeTicketImage.SetActive(hasBronzeTicket && hasGamechipsAndGold);
        _andSilverTicketImage.SetActive(hasSilverTicket && hasGamechipsAndGold);
        _andGoldenTicketImage.SetActive(hasGoldenTicket && hasGamechipsAndGold);
    }
    
    private void ResetPrizesImage()
    {
        _gamechipsImage.SetActive(false);
        _goldImage.SetActive(false);
        _gamechipsGoldImage.SetActive(false);
        _bronzeTicketImage.SetActive(false);
        _silverTicketImage.SetActive(false);
        _goldenTicketImage.SetActive(false);
        _andBronzeTicketImage.SetActive(false);
        _andSilverTicketImage.SetActive(false);
        _andGoldenTicketImage.SetActive(false);
    }
}
