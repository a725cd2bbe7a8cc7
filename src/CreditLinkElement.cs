/*
 * Credit entry that opens one of four fixed web pages through LinkUtil.Open when the mouse is
 * released over it; the page is chosen by the linkType set in the inspector.
 */
using UnityEngine;

public class CreditLinkElement : MonoBehaviour
{
    public LinkTypes linkType;

    public enum LinkTypes {Link1, Link2, Link3, Link4}

    private void OnMouseUp()
    {
        // Each value maps to its own page; a new value needs a matching case here, or a click on
        // it does nothing.
        switch (linkType)
        {
            case LinkTypes.Link1:
                LinkUtil.Open("http://www.research-blog.example/network/");
                break;
            case LinkTypes.Link2:
                LinkUtil.Open("http://www.research-blog.example/scientist-focus/");
                break;
            case LinkTypes.Link3:
                LinkUtil.Open("http://www.research-charity.example/news-detail/10917/gene-discovery/");
                break;
            case LinkTypes.Link4:
                LinkUtil.Open("http://www.research-charity.example/newgene/");
                break;
        }
    }
}
