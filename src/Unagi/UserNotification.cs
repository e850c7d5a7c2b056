/*
 * Holds the content of one notification as plain strings that RegistNotification forwards to the
 * Java helper in a fixed order. Three constants name the defined style values, and the constructor
 * starts with NotApply and every other field empty, so an unset field reaches the helper as an
 * empty string rather than null.
 */
using UnityEngine;

namespace Unagi
{
    namespace Notification
    {
        namespace Android
        {
            public class UserNotification
            {
                #region スタイル定義
                /// <summary>
                /// 通知で適用するスタイル - スタイル適用なし
                /// </summary>
                public const string NotApply = "NotApply";

                /// <summary>
                /// 通知で適用するスタイル - 画像の挿入
                /// </summary>
                public const string BigPictureStyle = "BigPictureStyle";

                /// <summary>
                /// 通知で適用するスタイル - 大きな文字
                /// </summary>
                public const string BigTextStyle = "BigTextStyle";
                #endregion

                public UserNotification()
                {
                    // Because every field starts empty, a notification that sets only a title and
                    // text still forwards nine non-null strings.
                    style = NotApply;
                    contentTitle = string.Empty;
                    contentText = string.Empty;
                    smallIconResName = string.Empty;
                    largeIconPathName = string.Empty;
                    bigContentTitle = string.Empty;
                    summaryText = string.Empty;
                    bigPicturePathName = string.Empty;
                    bigText = string.Empty;
                }

                #region プロパティ定義

                private string style;
                /// <summary>
                /// The setter takes any string and does not check it against the three constants
                /// above.
                /// </summary>
                public string Style
                {
                    get
                    {
                        return style;
                    }
                    set
                    {
                        style = value;
                    }
                }

                private string contentTitle;
                /// <summary>
                /// Setters store the value as given, so assigning null replaces the empty default
                /// and is forwarded as null.
                /// </summary>
                public string ContentTitle
                {
                    get
                    {
                        return contentTitle;
                    }
                    set
                    {
                        contentTitle = value;
                    }
                }

                private string contentText;
                /// <summary>
                /// ContentText goes to the helper right after ContentTitle.
                /// </summary>
                public string ContentText
                {
                    get
                    {
                        return contentText;
                    }
                    set
                    {
                        contentText = value;
                    }
                }

                private string smallIconResName;
                /// <summary>
                /// SmallIconResName is forwarded fifth in RegistNotification's arguments, after
                /// key, Style, ContentTitle and ContentText.
                /// </summary>
                public string SmallIconResName
                {
                    get
                    {
                        return smallIconResName;
                    }
                    set
                    {
                        smallIconResName = value;
                    }
                }

                private string largeIconPathName;
                public string LargeIconPathName
                {
                    get
                    {
                        return largeIconPathName;
                    }
                    set
                    {
                        largeIconPathName = value;
                    }
                }

                private string bigContentTitle;
                /// <summary>
                /// BigContentTitle, SummaryText, BigPicturePathName and BigText follow the icon
                /// names, in that order, as the last four notification fields passed.
                /// </summary>
                public string BigContentTitle
                {
                    get
                    {
                        return bigContentTitle;
                    }
                    set
                    {
                        bigContentTitle = value;
                    }
                }

                private string summaryText;
                public string SummaryText
                {
                    get
                    {
                        return summaryText;
                    }
                    set
                    {
                        summaryText = value;
                    }
                }

                private string bigPicturePathName;
                public string BigPicturePathName
                {
                    get
                    {
                        return bigPicturePathName;
                    }
                    set
                    {
                        bigPicturePathName = value;
                    }
                }


                /// <summary>
                /// BigText is the last notification field forwarded, just before channelId.
                /// </summary>
                private string bigText;
                public string BigText
                {
                    get
                    {
                        return bigText;
                    }
                    set
                    {
                        bigText = value;
                    }
                }
                #endregion
            }
        }
    }
}
