using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CsvHelper;
using CsvHelper.Configuration;
using Symenix.RestAPI;
using static MyDoseCoach.Managers.Database.DataSource;
using MyDoseCoach.Managers.Network.Models;
using MyDoseCoach.Models;
using MyDoseCoach.Utils.Enums;
using MyDoseCoach.Models.AlgorithmModels;
using MyDoseCoach.Resources;
using MyDoseCoach.TitrationEngine;
using Newtonsoft.Json;
using Xamarin.Forms;
using EndPoints = MyDoseCoach.Managers.Network.EndPoints;

namespace MyDoseCoach.UnitTesting
{
    


    public class TitrationDataTests:BaseTest
    {
        static BasicResourceLoader ResourceLoader = new BasicResourceLoader(typeof(TitrationDataTests).GetTypeInfo().Assembly);
        string currentCommand;
        string valueColumn, parameter1Column, parameter2Column;
        string currentComment;

        internal override async Task DoExecute()
        {
            await Run(TestAMH2581());
        }


        public string TitrationRunEngineResult { get; private set; }

        List<bool> CSVResults;

        DateTime? currentDate;

        public async Task<TestResult> StartCSVBasedtestWithTestName(string testName)
        {
            CSVResults = new List<bool>();

            var config = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                IgnoreBlankLines = false,
            };


            var stream = ResourceLoader.GetEmbeddedResourceStream(testName);
            using (var reader = new StreamReader(stream))
            {
                using (var csv = new CsvReader(reader, config))
                {
                    while (csv.Read())
                    {
                        currentCommand = null;
                        valueColumn = null;
                        parameter1Column = null;
                        parameter2Column = null;
                        var columnValues = csv.Parser.Record;
                        for (int i = 0; i < columnValues.Length; i++)
                        {
                            var columnValue = columnValues[i];
                            switch (i)
                            {
                                case 0:
                                    currentCommand = columnValue;
                                    break;
                                case 1:
                                    if (string.IsNullOrWhiteSpace(columnValue))
                                    {
                                        continue;
                                    }
                                    if (DateTime.TryParse(columnValue, out var parsedDate))
                                    {
                                        currentDate = parsedDate;
                                    }
                                    else
                                    {
                                        currentDate = null;
                                    }
                                    
                                    break;
                                case 2:
                                    valueColumn = columnValue;
                                    break;
                                case 3:
                                    parameter1Column = columnValue;
                                    break;
                                case 4:
                                    parameter2Column = columnValue;
                                    break;


                            }
                        }
                        await ProcessCurrentCommand();
                    }
                }
            }

            return new TestResult(testName, CSVResults.FindAll(x => !x).Count <= 0);
        }

        async Task ProcessCurrentCommand()
        {
            if (currentDate.HasValue)
            {
                double offset = (currentDate ?? DateTime.Now).Subtract(DateTime.Now).TotalMilliseconds;
                Xamarin.Essentials.Preferences.Set("mockTimeOffsetMilliseconds", offset);
                currentDate = null;
            }

            if (string.Equals(currentCommand, "Create Careplan"))
            {
                await CreateCarePlan();
            }
            else if (string.Equals(currentCommand, "Create XY Careplan"))
            {
                await CreateXYCarePlan();
            }
            else if (string.Equals(currentCommand, "Create Variant Phone Careplan"))
            {
                await CreateVariantPhoneCarePlan();
            }
            else if (string.Equals(currentCommand, "Check Dose Validity"))
            {
                await CheckDoseValidity();
            }
            else if (string.Equals(currentCommand, "Activate Careplan"))
            {
                await ActivateCarePlan();
            }
            else if (string.Equals(currentCommand, "Add BG"))
            {
                await AddBG();
            }
            else if (string.Equals(currentCommand, "Modify Last BG"))
            {
                await ModifyBG();
            }
            else if (string.Equals(currentCommand, "Add Dose"))
            {
                await AddDose();
            }
            else if (string.Equals(currentCommand, "Modify Dose"))
            {
                await ModifyDose();
            }
            else if (string.Equals(currentCommand, "Calculate Adherent Dose Suggestion"))
            {
                await CalculateAdherenceDosesuggestion();
            }
            else if (string.Equals(currentCommand, "Run"))
            {
                await RunTitrationEngine();
            }
            else if (string.Equals(currentCommand, "Verify"))
            {
                VerifyCurrentDoseSuggestion();
            }
            else if (string.Equals(currentCommand, "Confirm"))
            {
                await ConfirmDoseSuggestion();
            }
            else if (string.Equals(currentCommand, "Confirm Formatted HCP Phone"))
            {
                ConfirmFormattedHCPPhone();
            }
            else if (string.Equals(currentCommand, "Change CarePlan Variant and HCPPhone"))
            {
                await ChangeCarePlanVariantAndHCPPhone();
            }
            else if (string.Equals(currentCommand, "Comment"))
            {
                currentComment = valueColumn;
                Console.WriteLine("Current Comment: " + currentComment);
            }
            else if (string.Equals(currentCommand, "Break"))
            {
                Console.WriteLine("Set BreakPoint Here");
            }
        }
        

        string GetJsonWithName(string jsonFileName)
        {
            using (var reader = new StreamReader(ResourceLoader.GetEmbeddedResourceStream(jsonFileName)))
            {
                return reader.ReadToEnd();
            }
        }

        async Task CreateCarePlan()
        {
            var careplanPayload = GetJsonWithName(valueColumn);
            var careplanResponse = JsonConvert.DeserializeObject<IdentificationResponse>(careplanPayload);
            var cpResponse = careplanResponse.CareplanData;

            var careplanEntity = cpResponse.FromJsonToCareplanEntity();
            if(careplanEntity.ActivationDate == null && careplanEntity.Status == "active")
            {
                careplanEntity.ActivationDate = App.Now;
            }
            await App.MDCDatabase.SaveCarePlanAsync(careplanEntity);

            var aiEntries = cpResponse.FromJsonToAdjustmentIntervals(careplanEntity.Id);
            await App.MDCDatabase.SaveAllAdjustmentInterval(aiEntries.ToArray());
        }

        async Task CreateXYCarePlan()
        {
            var careplanPayload = GetJsonWithName(valueColumn);
            var careplanResponse = JsonConvert.DeserializeObject<IdentificationResponse>(careplanPayload);
            var cpResponse = careplanResponse.CareplanData;

            cpResponse.Details.TitrationPairs = int.Parse(parameter1Column);
            cpResponse.Details.TitrationDays = int.Parse(parameter2Column);
            var careplanEntity = cpResponse.FromJsonToCareplanEntity();
            if (careplanEntity.ActivationDate == null && careplanEntity.Status == "active")
            {
                careplanEntity.ActivationDate = App.Now;
            }
            await App.MDCDatabase.SaveCarePlanAsync(careplanEntity);

            var aiEntries = cpResponse.FromJsonToAdjustmentIntervals(careplanEntity.Id);
            await App.MDCDatabase.SaveAllAdjustmentInterval(aiEntries.ToArray());
        }

        async Task CreateVariantPhoneCarePlan()
        {
            var careplanPayload = GetJsonWithName(valueColumn);
            var careplanResponse = JsonConvert.DeserializeObject<IdentificationResponse>(careplanPayload);
            var cpResponse = careplanResponse.CareplanData;

            cpResponse.Variant = parameter1Column;
            cpResponse.Details.HcpPhone = parameter2Column;
            var careplanEntity = cpResponse.FromJsonToCareplanEntity();
            await App.MDCDatabase.SaveCarePlanAsync(careplanEntity);

            var aiEntries = cpResponse.FromJsonToAdjustmentIntervals(careplanEntity.Id);
            await App.MDCDatabase.SaveAllAdjustmentInterval(aiEntries.ToArray());
        }

        async Task ChangeCarePlanVariantAndHCPPhone()
        {
            var careplanEntity = App.MDCDatabase.GetCarePlan(CarePlanStatus.inactive);
            careplanEntity.Variant = valueColumn;
            careplanEntity.HcpPhone = parameter1Column;
            await App.MDCDatabase.SaveCarePlanAsync(careplanEntity);
        }

        async Task ActivateCarePlan()
        {
            var careplanToActivate = App.MDCDatabase.GetLastCarePlan();
            if(careplanToActivate != null)
            {
                await App.MDCDatabase.DeactivateActiveCarePlan((int)CarePlanDeactivationReason.CarePlanDeactivationReasons.PATIENT_ACTIVATED_OTHER_PLAN, App.Now, false);
                if (careplanToActivate.ActivationDate == null)
                {
                    careplanToActivate.ActivationDate = App.Now;
                }
                await App.MDCDatabase.ChangeCarePlanStatus(careplanToActivate, CarePlanStatus.active);
            }
        }

        async Task AddDose()
        {
            var value = int.Parse(valueColumn);
            var cp = App.MDCDatabase.GetLastActiveCarePlan();
            var currentDoseSuggestion = App.MDCDatabase.GetCurrentDoseSuggestion(cp);
            var safety = TitrationManager.IsDoseSafe(value, false);
            var resetBaseline = false;
            if (!string.IsNullOrWhiteSpace(parameter1Column))
            {
                resetBaseline = bool.Parse(parameter1Column);
            }

           
            await TitrationEntry.CreateAndSaveInsulinEntry(value, (int)safety, currentDoseSuggestion?.Value ?? 0, App.Now, cp.DoseUOM, cp.Id, cp.MedicationBrandName, resetBaseline);
            if (currentDoseSuggestion != null)
            {
                if (!currentDoseSuggestion.DoseSuggestionConfirmed.HasValue)
                {
                    currentDoseSuggestion.DoseSuggestionConfirmed = App.Now;
                    await App.MDCDatabase.SaveTitrationEntry(currentDoseSuggestion);

                }

            }

            if (resetBaseline)
            {
                var lastDose = App.MDCDatabase.GetLastDose();
                var status = value < currentDoseSuggestion.Value ?  (int) DoseSuggestionStatus.REDUCE : (int) DoseSuggestionStatus.INCREASE;
                await TitrationEntry.CreateAndSaveDoseSuggestionEntry(value, status, currentDoseSuggestion, lastDose.Id);
            }
        }

        async Task ModifyDose()
        {
            var cp = App.MDCDatabase.GetLastActiveCarePlan();
            var value = int.Parse(valueColumn);
            var lastDose = App.MDCDatabase.GetLastDose();
            var resetBaseline = false;

            if (!string.IsNullOrWhiteSpace(parameter1Column))
            {
                resetBaseline = bool.Parse(parameter1Column);
            }
            var safety = TitrationManager.IsDoseSafe(value, false);
            var currentDoseSuggestion = App.MDCDatabase.GetCurrentDoseSuggestion(cp);

            if (resetBaseline)
            {
                lastDose.DoseStartedNewBaseline = resetBaseline;
                var status = value < currentDoseSuggestion.Value ? (int)DoseSuggestionStatus.REDUCE : (int)DoseSuggestionStatus.INCREASE;
                await TitrationEntry.CreateAndSaveDoseSuggestionEntry(value, status, currentDoseSuggestion, lastDose.Id);
            }

            lastDose.DoseSafety = (int) safety;
            lastDose.Value = value;
            lastDose.DateSpecifiedByUser = App.Now;
            lastDose.DateSynchronized = null;
            await App.MDCDatabase.SaveTitrationEntry(lastDose);

        }

        void VerifyCurrentDoseSuggestion()
        {
            var cp = App.MDCDatabase.GetLastActiveCarePlan();
            var currentSuggestion = App.MDCDatabase.GetCurrentDoseSuggestion(cp);
            var expectedDoseValue = int.Parse(valueColumn);

            if (currentSuggestion.Value == expectedDoseValue)
            {
                Console.WriteLine($"Verify Dose Suggestion Succeded ---> {currentSuggestion.Value} / {expectedDoseValue}");
                CSVResults.Add(true);
            }
            else
            {
                Console.WriteLine($"Verify Dose Suggestion Failed ---> {currentSuggestion.Value} / {expectedDoseValue}");
                CSVResults.Add(false);
            }
        }

        async Task CheckDoseValidity()
        {
            var valueToTest = int.Parse(valueColumn);
            var cp = App.MDCDatabase.GetLastActiveCarePlan();
            await TitrationManager.RunEngine(cp);
            var calculatedSafety = TitrationManager.IsDoseSafe(valueToTest, false);
            var expectedSafety = TitrationManager.TitrationDoseSafety.DOSE_SAFE;

            if (parameter1Column == "safe")
            {
                expectedSafety = TitrationManager.TitrationDoseSafety.DOSE_SAFE;
            }
            else if (parameter1Column == "unsafe")
            {
                expectedSafety = TitrationManager.TitrationDoseSafety.DOSE_UNSAFE;
            }
            else if (parameter1Column == "unsafe_lockout")
            {
                expectedSafety = TitrationManager.TitrationDoseSafety.DOSE_UNSAFE_LOCKOUT;
            }
            else if (parameter1Column == "safe_modified_baseline")
            {
                expectedSafety = TitrationManager.TitrationDoseSafety.DOSE_SAFE_ALREADY_RESET_BASELINE;
            }
            

            if (calculatedSafety == expectedSafety)
            {
                Console.WriteLine($"Dose Safety Successed --> Expected Safety: {expectedSafety}");
                CSVResults.Add(true);
            }
            else
            {
                Console.WriteLine($"Dose Safety Failed --> Current Safety: {calculatedSafety} / Expected: {expectedSafety}");
                CSVResults.Add(false);
            }
        }

        async Task AddBG()
        {
            var careplan = App.MDCDatabase.GetLastActiveCarePlan();
            var bgValue = int.Parse(valueColumn);
            await TitrationEntry.CreateAndSaveFBGEntry(parameter1Column == "fasting", bgValue, App.Now, careplan.BgUOM, careplan.Id, bgValue < careplan.HypoBGThreshold);
        }

        async Task ModifyBG()
        {
            var bgValue = int.Parse(valueColumn);
            var isFasting = parameter1Column == "fasting";
            var titration = App.MDCDatabase.GetLastFBG();
            titration.Value = bgValue;
            titration.BgFasting = isFasting;
            titration.DateSpecifiedByUser = App.Now;
            await App.MDCDatabase.SaveTitrationEntry(titration);
        }

        async Task CalculateAdherenceDosesuggestion()
        {
            var cp = App.MDCDatabase.GetLastActiveCarePlan();
            var expectedValue = int.Parse(valueColumn);
            await TitrationManager.CalculateAdherenceDoseSuggestion(cp);
            var titrationEntry = App.MDCDatabase.GetCurrentDoseSuggestion(cp);

            if (titrationEntry.Value == expectedValue)
            {
                Console.WriteLine($"Adherent Dose Suggestion Successed ---> {titrationEntry.Value}");
                CSVResults.Add(true);
            }
            else
            {
                Console.WriteLine($"Adherent Dose Suggestion Failed ---> current: {titrationEntry.Value} / expected: {expectedValue}");
                CSVResults.Add(false);
            }
        }

        async Task ConfirmDoseSuggestion()
        {
            var cp = App.MDCDatabase.GetLastActiveCarePlan();

            var hypoEntries = App.MDCDatabase.GetNonConsumedHypoEntries(cp.Id);
            foreach (var hypoEntry in hypoEntries)
            {
                hypoEntry.BgConsumed = true;
                await App.MDCDatabase.SaveTitrationEntry(hypoEntry);
            }
            var titrationEntry = App.MDCDatabase.GetCurrentDoseSuggestion(cp);
            titrationEntry.DoseSuggestionConfirmed = App.Now;
            titrationEntry.DoseSuggestionAutoConfirmed = false;
            await App.MDCDatabase.SaveTitrationEntry(titrationEntry);
        }

        void ConfirmFormattedHCPPhone()
        {
            var cp = App.MDCDatabase.GetLastActiveCarePlan();
            var currentHCPPhone = cp.HcpPhone;

            if (valueColumn.ToLower() == currentHCPPhone.ToLower())
            {
                Console.WriteLine("-----> Confirm Formatted HCP phone Successed!!!");
                CSVResults.Add(true);
            }
            else
            {
                Console.WriteLine("-----> Confirm Formatted HCP phone Failed!!!");
                CSVResults.Add(false);
            }
        }

        async Task RunTitrationEngine()
        {
            var cp = App.MDCDatabase.GetLastActiveCarePlan();
            var titrationEngineResult = await TitrationManager.StartEngine(cp);
            var resultString = "";
            if (titrationEngineResult == TitrationEngineResult.COLLECT_DATA)
            {
                resultString = "CollectData";
            }
            else if (titrationEngineResult == TitrationEngineResult.CONFIRM_CURRENT_DOSE)
            {
                resultString = "ConfirmCurrentDose";
            }

            if(resultString == valueColumn)
            {
                Console.WriteLine("Run Titration (COLLECT/CONFIRM) Successed ---> " + resultString);
                CSVResults.Add(true);
            }
            else
            {
                Console.WriteLine("Run Titration (COLLECT/CONFIRM) Failed ---> result: " + resultString + " / expected: " + valueColumn);
                CSVResults.Add(false);
            }
        }

        async Task<TestResult> TestCalculateAdherentDoseSuggestion()
        {
            return await StartCSVBasedtestWithTestName("TestCalculateAdherentDoseSuggestion.csv");
        }


		async Task<TestResult> Test194()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_TEST-194.csv");
        }

        async Task<TestResult> TestAMH1300()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_AMH-1300.csv");
        }

        async Task<TestResult> TestBasicHypoTest()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_Basic-Hypo-Test.csv");
        }

        async Task<TestResult> TestAMH1577()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_AMH-1577.csv");
        }

        async Task<TestResult> TestAMH1592()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_AMH-1592.csv");
        }

        async Task<TestResult> TestAMH1347()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_AMH-1347.csv");
        }

        async Task<TestResult> TestAMH1514()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_AMH-1514.csv");
        }

        async Task<TestResult> TestAMH1622()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_AMH-1622.csv");
        }

        async Task<TestResult> TestAMH1622_A()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_AMH-1622_A.csv");
        }

        async Task<TestResult> TestAMH1875()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_AMH-1875.csv");
        }

        async Task<TestResult> TestDoseSafe()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_XofYDoseSafety.csv");
        }

        async Task<TestResult> TestOverlappingFBGs()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_OverlappingFBGs.csv");
        }


        async Task<TestResult> TestUpdateBaseline()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_UpdateBaselines.csv");
        }

        async Task<TestResult> TestUpdateBaselineAndIncrease()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_UpdateBaselinesAndIncrease.csv");
        }

        async Task<TestResult> TestMultipleUnsafeLockout()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_MultipleUnsafeLockout.csv");
        }

        async Task<TestResult> TestAMH2562()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_AMH-2562.csv");
        }

        async Task<TestResult> TestAMH2581()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_AMH-2581.csv");
        }
        
        async Task<TestResult> TestAMH2860()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_AMH-2860.csv");
        }

        async Task<TestResult> TestAMH4110_1of2()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_AMH-4110_1of2.csv");
        }

        async Task<TestResult> TestAMH4110_2of2()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_AMH-4110_2of2.csv");
        }

        async Task<TestResult> TestAMH4139_1of4()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_AMH-4139_1of4.csv");
        }

        async Task<TestResult> TestAMH4139_2of4()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_AMH-4139_2of4.csv");
        }

        async Task<TestResult> TestAMH4139_3of4()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_AMH-4139_3of4.csv");
        }

        async Task<TestResult> TestAMH4139_4of4()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_AMH-4139_4of4.csv");
        }

        async Task<TestResult> TestAMH4216()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_AMH-4216.csv");
        }

        async Task<TestResult> TestAMH4445()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine_AMH-4445.csv");
        }

        async Task<TestResult> Test1of1()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine1of1.csv");
        }

        async Task<TestResult> Test1of1_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine1of1mmolL.csv");
        }

        async Task<TestResult> Test1of2()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine1of2.csv");
        }

        async Task<TestResult> Test1of2_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine1of2mmolL.csv");
        }

        async Task<TestResult> Test1of3()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine1of3.csv");
        }

        async Task<TestResult> Test1of3_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine1of3mmolL.csv");
        }

        async Task<TestResult> Test1of4()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine1of4.csv");
        }

        async Task<TestResult> Test1of4_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine1of4mmolL.csv");
        }

        async Task<TestResult> Test1of5()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine1of5.csv");
        }

        async Task<TestResult> Test1of5_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine1of5mmolL.csv");
        }

        async Task<TestResult> Test1of6()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine1of6.csv");
        }

        async Task<TestResult> Test1of6_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine1of6mmolL.csv");
        }

        async Task<TestResult> Test1of7()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine1of7.csv");
        }

        async Task<TestResult> Test1of7_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine1of7mmolL.csv");
        }

        async Task<TestResult> Test2of2()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine2of2.csv");
        }

        async Task<TestResult> Test2of2_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine2of2mmolL.csv");
        }

        async Task<TestResult> Test2of3()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine2of3.csv");
        }

        async Task<TestResult> Test2of3_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine2of3mmolL.csv");
        }

        async Task<TestResult> Test2of4()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine2of4.csv");
        }

        async Task<TestResult> Test2of4_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine2of4mmolL.csv");
        }

        async Task<TestResult> Test2of5()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine2of5.csv");
        }

        async Task<TestResult> Test2of5_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine2of5mmolL.csv");
        }

        async Task<TestResult> Test2of6()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine2of6.csv");
        }

        async Task<TestResult> Test2of6_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine2of6mmolL.csv");
        }

        async Task<TestResult> Test2of7()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine2of7.csv");
        }

        async Task<TestResult> Test2of7_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine2of7mmolL.csv");
        }

        async Task<TestResult> Test3of3()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine3of3.csv");
        }

        async Task<TestResult> Test3of3_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine3of3mmolL.csv");
        }

        async Task<TestResult> Test3of4()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine3of4.csv");
        }

        async Task<TestResult> Test3of4_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine3of4mmolL.csv");
        }

        async Task<TestResult> Test3of5()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine3of5.csv");
        }

        async Task<TestResult> Test3of5_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine3of5mmolL.csv");
        }

        async Task<TestResult> Test3of6()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine3of6.csv");
        }

        async Task<TestResult> Test3of6_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine3of6mmolL.csv");
        }

        async Task<TestResult> Test3of7()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine3of7.csv");
        }

        async Task<TestResult> Test3of7_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine3of7mmolL.csv");
        }

        async Task<TestResult> Test4of4()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine4of4.csv");
        }

        async Task<TestResult> Test4of4_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine4of4mmolL.csv");
        }

        async Task<TestResult> Test4of5()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine4of5.csv");
        }

        async Task<TestResult> Test4of5_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine4of5mmolL.csv");
        }

        async Task<TestResult> Test4of6()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine4of6.csv");
        }

        async Task<TestResult> Test4of6_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine4of6mmolL.csv");
        }

        async Task<TestResult> Test4of7()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine4of7.csv");
        }

        async Task<TestResult> Test4of7_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine4of7mmolL.csv");
        }

        async Task<TestResult> Test5of5()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine5of5.csv");
        }

        async Task<TestResult> Test5of5_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine5of5mmolL.csv");
        }

        async Task<TestResult> Test5of6()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine5of6.csv");
        }

        async Task<TestResult> Test5of6_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine5of6mmolL.csv");
        }

        async Task<TestResult> Test5of7()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine5of7.csv");
        }

        async Task<TestResult> Test5of7_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine5of7mmolL.csv");
        }

        async Task<TestResult> Test6of6()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine6of6.csv");
        }

        async Task<TestResult> Test6of6_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine6of6mmolL.csv");
        }

        async Task<TestResult> Test6of7()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine6of7.csv");
        }

        async Task<TestResult> Test6of7_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine6of7mmolL.csv");
        }

        async Task<TestResult> Test7of7()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine7of7.csv");
        }

        async Task<TestResult> Test7of7_mmolL()
        {
            return await StartCSVBasedtestWithTestName("TestRulesEngine7of7mmolL.csv");
        }

        
    }

}
