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
        bool flag = prizes.FindIndex((CashGrindPrize x) => x.type == "gift_points") > -1;
        bool flag2 = prizes.FindIndex((CashGrindPrize x) => x.type == "gc") > -1;
        bool flag3 = prizes.FindIndex((CashGrindPrize x) => x.type == "bronze_ticket") > -1;
        bool flag4 = prizes.FindIndex((CashGrindPrize x) => x.type == "silver_ticket") > -1;
        bool flag5 = prizes.FindIndex((CashGrindPrize x) => x.type == "golden_ticket") > -1;
        bool flag6 = flag2 && flag;
        _gamechipsImage.SetActive(flag2 && !flag);
        _goldImage.SetActive(flag && !flag2);
        _gamechipsGoldImage.SetActive(flag6);
        _bronzeTicketImage.SetActive(flag3 && !flag6);
        _silverTicketImage.SetActive(flag4 && !flag6);
        _goldenTicketImage.SetActive(flag5 && !flag6);
        _andBronzeTicketImage.SetActive(flag3 && flag6);
        _andSilverTicketImage.SetActive(flag4 && flag6);
        _andGoldenTicketImage.SetActive(flag5 && flag6);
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
