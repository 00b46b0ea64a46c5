/*
 * Event-argument types that carry a self-test availability flag, a progress percentage or a list
 * of test results. Also holds TestName, a wrapper around a test name whose equality and hash
 * depend only on that name, so two separately built instances with the same Name count as one
 * test.
 */
using System;
using System.Collections.Generic;

namespace Nokia.CareSuite.PlugIns.OmsiSelftest
{
    internal sealed class SelfTestAvailableChangedEventArgs : EventArgs
    {
        public SelfTestAvailableChangedEventArgs(bool available)
        {
            IsSelfTestAvailable = available;
        }

        public bool IsSelfTestAvailable { get; private set; }
    }
    public sealed class SelfTestProgressChangedEventArgs : EventArgs
    {
        public SelfTestProgressChangedEventArgs(int progressPercentage)
        {
            ProgressPercentage = progressPercentage;
        }

        public int ProgressPercentage { get; private set; }
    }

    public sealed class SelfTestsFinishedEventArgs : EventArgs
    {
        public SelfTestsFinishedEventArgs(List<SelftestInfo> testResults)
        {
            TestResults = testResults;
        }

        public List<SelftestInfo> TestResults { get; private set; }
    }
    
    public sealed class TestName
    {
        public string Name { get; set; }

        /// <summary>
        /// Two TestName objects are equal when both have the same Name, compared by string value;
        /// any object that is not a TestName is never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var selftestName = obj as TestName;
            return selftestName != null && (Name == selftestName.Name);
        }

        /// <summary>
        /// The hash comes from Name alone, matching Equals, so equal names give equal hashes in
        /// hashed collections.
        /// </summary>
        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
    }
}
