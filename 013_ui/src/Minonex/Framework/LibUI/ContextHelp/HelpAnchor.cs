using System;
using System.Web.UI.HtmlControls;

namespace LanmeFen.UI
{
public class HelpAnchor : HtmlAnchor
{
    String    _imageUrl,
    _text;

    bool    _isImage = true;

    public HelpAnchor(string targetUrl, string ImageUrl)
    {
        Target = "_blank";
        HRef = targetUrl;
        _imageUrl = ImageUrl;
    }

    // Setting the text of the anchor

    public String Text
    {
        get    { return _text; }
        set 
        {
            _text = value;
            _isImage = false;
        }
    }

    // OnPreRender
    // override this method to set the text for the anchor.

    protected override void OnPreRender(EventArgs e)
    {
        if(_isImage)
        {
            InnerHtml = "<img src=" + _imageUrl + " border=0>";
        }
        else
        {
            InnerHtml = _text;
        }

        base.OnPreRender(e);
    }

}
}
