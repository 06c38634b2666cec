/*
 * Models content to be shared: plain text, a picture with a description, or a link with optional
 * author and thumbnail. The base class holds shared state. It keeps an optional Location, created
 * only when both coordinates are non-empty. It also holds a Text value cut to 140 characters on
 * every assignment. Subclass constructors pass the coordinates to the base and route their
 * description through Text, so the limit also applies to them.
 */
using System;
using SyriNor.Business;

namespace SyriNor
{
    /// <summary>
    /// 地点
    /// </summary>
    public class Location
    {
        /// <summary>
        /// Both coordinates are kept as the strings given, with no parsing or range check.
        /// </summary>
        public Location(string lng, string lat)
        {
            this.Longitude = lng;
            this.Latitude = lat;
        }

        /// <summary>
        /// 经度
        /// </summary>
        public string Longitude { get; set; }
        /// <summary>
        /// 纬度
        /// </summary>
        public string Latitude { get; set; }
    }

    /// <summary>
    /// Abstract base for shareable content. Loc is null until both coordinates are supplied.
    /// </summary>
    public abstract class UmengData
    {
        private Location _loc;
        /// <summary>
        /// Text starts as an empty string; it becomes null only if null is assigned.
        /// </summary>
        private string _text = "";

        public UmengData() { }

        public UmengData(string lon, string lat)
        {
            // If either coordinate is null or empty, no Location is created and Loc stays null.
            if (!string.IsNullOrEmpty(lon) && !string.IsNullOrEmpty(lat))
            {
                _loc = new Location(lon, lat);
            }
        }

        /// <summary>
        /// Empty input is ignored. An existing Location is changed in place, so anyone holding that
        /// same Loc object sees the new values.
        /// </summary>
        public void UpdateLocation(string lon, string lat)
        {
            if (!string.IsNullOrEmpty(lon) && !string.IsNullOrEmpty(lat))
            {
                if (this.Loc == null)
                {
                    _loc = new Location(lon, lat);
                }
                else
                {
                    this.Loc.Longitude = lon;
                    this.Loc.Latitude = lat;
                }
            }
        }

        public Location Loc
        {
            get { return _loc; }
        }

        /// <summary>
        /// 文字信息
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // For example, a 150-character value keeps its first 140 characters and logs the
                // truncated text. Null and empty values are stored unchanged.
                if (!string.IsNullOrEmpty(value) && value.Length > 140)
                {
                    value = value.Substring(0, 140);
                    DebugUtil.Log(string.Format("Content beyond the max length of 140, so truncate it to {0}", value));
                }
                _text = value;
            }
        }

        public string Title { get; set; }
    }

    /// <summary>
    /// 文本
    /// </summary>
    public class UmengText : UmengData
    {
        /// <summary>
        /// 文本
        /// </summary>
        /// <param name="text"></param>
        public UmengText(string text)
            : this(text, null, null)
        { }

        /// <summary>
        /// 文本+地理位置信息
        /// </summary>
        /// <param name="text"></param>
        /// <param name="lon">经度</param>
        /// <param name="lat">纬度</param>
        public UmengText(string text, string lon, string lat)
            : base(lon, lat)
        {
            // Assigning through Text applies the 140-character cut to the shared text.
            this.Text = text;
        }
    }

    /// <summary>
    /// 图片
    /// </summary>
    public class UmengPicture : UmengData
    {
        /// <summary>
        /// 图片(描述文字与图片)
        /// </summary>
        /// <param name="image"></param>
        /// <param name="description"></param>
        public UmengPicture(byte[] image, string description)
            : this(image, description, null, null)
        { }

        /// <summary>
        /// 图片(描述文字与图片)+地理位置信息
        /// </summary>
        /// <param name="image"></param>
        /// <param name="description"></param>
        /// <param name="lon">经度</param>
        /// <param name="lat">纬度</param>
        public UmengPicture(byte[] image, string description, string lon, string lat)
            : base(lon, lat)
        {
            this.Image = image;
            // The description becomes Text, so it is also limited to 140 characters.
            this.Text = description;
        }

        /// <summary>
        /// 需要分享的图片
        /// </summary>
        public byte[] Image { get; set; }
    }

    /// <summary>
    /// 链接
    /// </summary>
    public class UmengLink : UmengData
    {
        /// <summary>
        /// No coordinates are passed to the base, so Loc is null and Url stays null until it is
        /// set.
        /// </summary>
        public UmengLink()
            : base()
        { }

        /// <summary>
        /// The default empty coordinates mean no Location is created unless both lon and lat are
        /// given.
        /// </summary>
        public UmengLink(string url, string description = "", LinkType type = LinkType.None, string lon = "", string lat = "")
            : base(lon, lat)
        {
            this.Url = url;
            this.Text = description;
            this.Type = type;
        }

        /// <summary>
        /// 链接的URL地址
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 分享的链接类型
        /// </summary>
        public LinkType Type { get; set; }

        /// <summary>
        /// 音乐、视频等的作者名
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// 链接缩略图
        /// </summary>
        public byte[] ThumbnailImage { get; set; }

        /// <summary>
        /// 链接缩略图的URL地址(url与image，只能存在一个)
        /// </summary>
        public string ThumbnailUrl { get; set; }
    }
}
