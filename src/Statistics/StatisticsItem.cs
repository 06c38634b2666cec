/*
 * Statistics entries whose identity is a string joined with underscores. The base class joins
 * platform, function and result. ShareStatisticsItem overrides GenerateID to insert an E1 or E0
 * marker before the result.
 */
using System.Linq;
using System.Text;

namespace SyriNor.Statistics
{
    class StatisticsItem
    {
        public StatisticsItem(string platform, string func, string result)
        {
            this.Platform = platform;
            this.Function = func;
            this.Result = result;
        }

        public string Platform { get; set; }

        public string Function { get; set; }

        /// <summary>
        /// 结果
        /// </summary>
        public string Result { get; set; }

        /// <summary>
        /// For example, ("p", "f", "r") gives "p_f_r". StringBuilder appends nothing for null, so
        /// all-null parts give "__".
        /// </summary>
        public virtual string GenerateID()
        {
            StringBuilder str = new StringBuilder();
            str.Append(this.Platform);
            str.Append("_");
            str.Append(this.Function);
            str.Append("_");
            str.Append(this.Result);
            return str.ToString();
        }
    }

    /// <summary>
    /// 分享统计实体项.
    /// </summary>
    class ShareStatisticsItem:StatisticsItem
    {
        public ShareStatisticsItem(string platform, string func, string result, bool isEditable)
            : base(platform, func, result)
        {
            IsEditable = isEditable;
        }

        /// <summary>
        /// 正常/修改
        /// </summary>
        public bool IsEditable { get; set; }

        /// <summary>
        /// The marker comes from IsEditable. For example, ("p", "f", "r", true) gives "p_f_E1_r",
        /// and false gives "p_f_E0_r".
        /// </summary>
        public override string GenerateID()
        {
            StringBuilder str = new StringBuilder();
            string str_Editable = IsEditable ? "E1" : "E0";
            str.Append(this.Platform);
            str.Append("_");
            str.Append(this.Function);
            str.Append("_");
            str.Append(str_Editable);
            str.Append("_");
            str.Append(this.Result);
            return str.ToString();
        }
    }
}
