using System;

namespace evroBex.UHF.Params
{
    /// <summary>
    /// 掩码选取操作参数设置类
    /// </summary>
    public class SelectMask6cParam
    {
        /// <summary>
        /// 使用掩码
        /// </summary>
        public bool IsUsed { get; set; }

        /// <summary>
        /// 掩码管理的Flag
        /// </summary>
        public Mask6cTarget Target { get; set; }

        /// <summary>
        /// 选中的标签的状态转换
        /// </summary>
        public Mask6cAction Action { get; set; }
        
        /// <summary>
        /// 掩码掩盖类型
        /// * <b>RFU:</b>保留区
        /// * <b>EPC:</b>EPC区
        /// * <b>TID:</b>TID区
        /// * <b>USER:</b>USER区
        /// </summary>
        public BankType Bank { get; set; }
        
        /// <summary>
        /// 掩盖位起始位置
        /// </summary>
        public int Offset { get; set; }
        
        /// <summary>
        /// 掩码图案
        /// </summary>
        public string Pattern { get; set; }

        /// <summary>
        /// 掩码长度
        /// </summary>
        /// <value>{0,16,32,48,64,80,96,112,128}</value>
        public int Length { get; set; }

        /// <summary>
        /// SelectMask6cParam类重载构造函数
        /// </summary>
        /// <param name="isUsed">是否使用掩码</param>
        /// <param name="target">目标</param>
        /// <param name="action">选中的标签的状态转换</param>
        /// <param name="bank">掩码掩盖类型</param>
        /// <param name="offset">掩码掩盖起始位置</param>
        /// <param name="pattern">掩码图案</param>
        /// <param name="length">掩盖位数</param>
        public SelectMask6cParam(bool isUsed, Mask6cTarget target, Mask6cAction action, BankType bank, int offset, string pattern, int length)
        {
            // Stored as given. Length is documented as a multiple of 16 up to 128, but that is not
            // checked here.
            IsUsed = isUsed;
            Target = target;
            Action = action;
            Bank = bank;
            Offset = offset;
            Pattern = pattern;
            Length = length;
        }

        /// <summary>
        /// 拷贝SelectMask6cParam
        /// </summary>
        /// <param name="param">拷贝的参数</param>
        public void Copy(SelectMask6cParam param)
        {
            // A field-by-field copy. Pattern is a string, so both objects share the same immutable
            // instance.
            IsUsed = param.IsUsed;
            Target = param.Target;
            Action = param.Action;
            Bank = param.Bank;
            Offset = param.Offset;
            Pattern = param.Pattern;
            Length = param.Length;
        }

        /// <summary>
        /// 格式化输出
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The pattern is printed in square brackets so an empty value is still visible.
            return String.Format("{0}, {1}, {2}, {3}, {4}, [{5}], {6}", IsUsed, Target, Action, Bank, Offset, Pattern, Length);
        }
    }
}
