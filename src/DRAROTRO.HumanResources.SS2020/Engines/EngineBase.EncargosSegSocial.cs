/*
 * Recomputes the employer social security charges stored in the payroll database, one company at a
 * time. RemoveEncargosSegSocial groups the given movement lines by company and then by employee.
 * It moves their subject amounts to a reduced rate in the contribution register lines, rewrites
 * each line's employer charge, and sends the resulting SQL as one batch per employee. It then
 * calls FixEncargosCBL for that company, which re-sums the per-line charges into the summary
 * social security movement of the given year and month. Both methods report progress as a
 * percentage, stop with OperationCanceledException when cancelArgs.Cancel is set after a step, and
 * gather per-company failures into one exception thrown at the end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;

using DRAROTRO.HumanResources.SS2020.Entities;

namespace DRAROTRO.HumanResources.SS2020.Engines
{
    public abstract partial class EngineBase
    {
        /// <summary>
        /// For each company, rewrites the summary rows (TipoTabela 3, with the social security code
        /// from ParametrosRHP) so their employer charge equals the rounded sum of the detail rows'
        /// charges (TipoTabela below 3) sharing employee, process, TipoVenc and reference month. A
        /// summary row with no matching detail gets 0 through the LEFT JOIN. Only employees with an
        /// absence row from 2020 on, with AlteradoVBA set and dated on or before the summary row,
        /// are touched, and rows already equal to two decimals are skipped.
        /// </summary>
        public virtual void FixEncargosCBL(List<Company> companies, int year, int month, ProgressChangedEventHandler progress, System.ComponentModel.CancelEventArgs cancelArgs)
        {
            StringBuilder sbErrors = new StringBuilder();
            int errors = 0;

            // Each company is an equal share of 100; with two companies progress reports 50 and
            // then 100. An empty list gives infinity here, but the loop never runs.
            double baseProgress = 100.0 / companies.Count;
            double progressIndex = 0;

            foreach (var company in companies)
            {
                try
                {
                    // Year and month go straight into the SQL text. The inner grouping uses
                    // Ano/MesFiscal when both deferred-calculation flags are 0 and the reference
                    // year/month otherwise, so deferred corrections count toward the month they
                    // refer to.
                    this.UpdateData(company, string.Format(@"
UPDATE M
SET M.ValorSegSocialEntPatronal = Round(ISNULL(Encargos.Encargos,0),2),
	M.ValorIntroducaoEmpresa = Round(ISNULL(Encargos.Encargos,0),2)
FROM MovimentosFuncionarios M
LEFT JOIN (
	SELECT Ano = CASE WHEN MF.CalculoDiferidoActivo = 0 AND MF.CalculoDiferido = 0 THEN MF.Ano ELSE MF.AnoReferencia END
	      , Mes = CASE WHEN MF.CalculoDiferidoActivo = 0 AND MF.CalculoDiferido = 0 THEN MF.MesFiscal ELSE MF.MesFiscalReferencia END
		  , MF.NumProc, MF.Funcionario
		  , Encargos = SUM(ValorSegSocialEntPatronal)
          , MF.TipoVenc
	FROM MovimentosFuncionarios MF
	WHERE MF.TipoTabela < 3
	GROUP BY 
			CASE WHEN MF.CalculoDiferidoActivo = 0 AND MF.CalculoDiferido = 0 THEN MF.Ano ELSE MF.AnoReferencia END
	      , CASE WHEN MF.CalculoDiferidoActivo = 0 AND MF.CalculoDiferido = 0 THEN MF.MesFiscal ELSE MF.MesFiscalReferencia END,
			MF.NumProc, MF.Funcionario, MF.TipoVenc
) Encargos ON Encargos.Funcionario = M.Funcionario 
			AND Encargos.Ano = M.AnoReferencia
			AND Encargos.Mes = M.MesFiscalReferencia
			AND Encargos.NumProc = M.NumProc 
            AND Encargos.TipoVenc = M.TipoVenc
			
WHERE TipoTabela = 3 AND CodMov = (SELECT TOP 1 CodSegSocial FROM ParametrosRHP)
AND EXISTS(SELECT * FROM MovimentosFuncionarios MX WHERE MX.DataMov <= M.DataMov AND MX.Ausencia IS NOT NULL AND MX.Ano >= 2020 AND MX.Funcionario = M.Funcionario AND MX.AlteradoVBA = 1)
AND ROUND(IsNull(Encargos.Encargos,0),2) <> ROUND(M.ValorSegSocialEntPatronal,2)
AND M.Ano = {0} AND M.MesFiscal = {1}", year, month));
                }
                catch (Exception ex)
                {
                    // A failure in one company is recorded and the loop goes on with the next.
                    sbErrors.AppendLine(string.Format("{0} - Erro ao efetuar correção: {1}.", company.Codigo, ex.Message));

                    errors++;
                }

                progressIndex += baseProgress;

                if (progress != null)
                {
                    progress(this, new ProgressChangedEventArgs((int)progressIndex, company));
                }

                if (cancelArgs != null && cancelArgs.Cancel)
                {
                    // This throw sits outside the try, so cancellation is not counted as a company
                    // error and stops the remaining companies.
                    throw new OperationCanceledException();
                }
            }
            if (errors > 0)
            {
                // All company messages, one per line, are raised together after every company has
                // been tried.
                throw new Exception(sbErrors.ToString());
            }
        }

        /// <summary>
        /// Applies the reduced rate in parameters.Taxa to the given movement lines, grouped by
        /// Empresa and then Funcionario. Each employee's changes run as one SQL batch. Once every
        /// employee of a company succeeds, the company's summary rows are recalculated through
        /// FixEncargosCBL.
        /// </summary>
        public virtual void RemoveEncargosSegSocial(UpdateIsencoesParameters parameters, ProgressChangedEventHandler progress, System.ComponentModel.CancelEventArgs cancelArgs)
        {
            var errorsBuilder = new StringBuilder();
            int companyErrors = 0;

            // Progress is weighted by movement lines rather than employees: with 200 lines, an
            // employee owning 10 adds 5 points.
            var baseProgress = 100.0 / parameters.Movimentos.Count();
            double progressIndex = 0;

            // Register month as yyyyMM from DataDRI, e.g. April 2020 gives "202004"; it selects
            // which register lines are loaded and rewritten.
            var mesCBL = string.Format("{0:0000}{1:00}", parameters.DataDRI.Year, parameters.DataDRI.Month);

            //Agrupa movimentos por empresa:
            foreach (var empresaLinhas in parameters.Movimentos.GroupBy(m => m.Empresa))
            {
                // Only Codigo is set, and that object is what the calls below receive for the
                // company.
                var company = new Company()
                {
                    Codigo = empresaLinhas.Key
                };

                try
                {
                    foreach (var funcLinhas in empresaLinhas.GroupBy(m => m.Funcionario))
                    {
                        try
                        {
                            var query = new StringBuilder();

                            // Quotes are doubled because the employee code is concatenated into
                            // SQL string literals below; a null key becomes an empty string.
                            var funcionarioSql = (funcLinhas.Key ?? string.Empty).Replace("'", "''");

                            // Loaded once per employee and changed in memory by every movement
                            // line before being written back in the single batch.
                            var cadastroLinhas = this.ListaLinhasCadastro(company, funcLinhas.Key, mesCBL);

                            //Itera sobre os movimentos do funcionario:
                            foreach (var linha in funcLinhas)
                            {
                                //Busco a linha correspondente ao movimento que estou a processar à coleção de cadastroLinhas:
                                var mesMov = string.Format("{0:0000}{1:00}", linha.AnoRef, linha.MesRef);

                                //Aplico a taxa reparametrizada aos valores por processar/taxa normal por isentar:
                                double valorCalculado = linha.ValorEncargo;
                                if (linha.TemDesconto)
                                {
                                    // With a discount, only the layoff-proportional part
                                    // VencPropLayoff, with its days, moves to the reduced rate,
                                    // and the line keeps its own rate on the rest. For example,
                                    // ValorSujeito 1000, VencPropLayoff 400 and PercEncargo 23.75
                                    // give 600 × 23.75 / 100 = 142.5.
                                    LinhaCadastroSegSocial.MoveValorParaTaxaReduzida(cadastroLinhas, mesMov, linha.Natureza, linha.PercEncargo, parameters.Taxa, linha.VencPropLayoff, linha.DiasPropLayoff, parameters.PPAPerAnteriores);
                                    valorCalculado = (linha.ValorSujeito - linha.VencPropLayoff) * (double)linha.PercEncargo / 100;
                                }
                                else
                                {
                                    // Without a discount the whole subject amount moves, with no
                                    // days, and the charge is recomputed at parameters.Taxa: 1000
                                    // at 5 gives 50.
                                    LinhaCadastroSegSocial.MoveValorParaTaxaReduzida(cadastroLinhas, mesMov, linha.Natureza, linha.PercEncargo, parameters.Taxa, linha.ValorSujeito, 0, parameters.PPAPerAnteriores);
                                    valorCalculado = linha.ValorSujeito * (double)parameters.Taxa / 100;
                                }
                                // InvariantCulture keeps a dot as the decimal separator in the SQL
                                // whatever the thread culture.
                                query.AppendLine(string.Format(CultureInfo.InvariantCulture, @"UPDATE MovimentosFuncionarios SET ValorSegSocialEntPatronal = {0} WHERE NumProc = {1} AND IdLinha = {2};", valorCalculado, linha.NumProc, linha.IdLinha));
                            }

                            // Calculation month as yyyyMM, compared below with each register
                            // line's DataRemuneracao.
                            var mesCalc = string.Format("{0:0000}{1:00}", parameters.Ano, parameters.Mes);

                            //Remove as linhas que ficaram a zeros sem dias de trabalho
                            foreach (var cadastroLinha in cadastroLinhas)
                            {
                                if ((cadastroLinha.ValorRem == 0) && (cadastroLinha.DiasTrabalho == 0))
                                {
                                    // An empty line of the calculation month is kept unless its
                                    // Natureza is "P"; empty lines of other months are always
                                    // marked.
                                    if ((cadastroLinha.DataRemuneracao != mesCalc) || (cadastroLinha.Natureza == "P"))
                                    {
                                        //Apaga as linhas que ficaram a zeros sem dias de trabalho
                                        cadastroLinha.SetDeleted();
                                    }
                                }
                            }

                            query.AppendLine(LinhaCadastroSegSocial.GetListUpdate(cadastroLinhas, mesCBL, parameters.IsV10));
                            // Runs after the register update in the same batch, so the employee
                            // contribution comes from the updated ValorRem, e.g. 600 at
                            // TaxaFuncionario 11 gives 66.
                            query.AppendLine(string.Format("UPDATE CadastroSegSocial SET ValorContribFuncionario = ValorRem * TaxaFuncionario / 100 WHERE MesMapa = '{0}' And Funcionario = '{1}'", mesCBL, funcionarioSql));

                            // The same summary recalculation as in FixEncargosCBL, without the
                            // absence filter and limited to this employee. It is placed last in
                            // the batch so it sums the charges just rewritten above.
                            var queryCorr = @"
UPDATE M
SET M.ValorSegSocialEntPatronal = Round(ISNULL(Encargos.Encargos,0),2),
	M.ValorIntroducaoEmpresa = Round(ISNULL(Encargos.Encargos,0),2)
FROM MovimentosFuncionarios M
LEFT JOIN (
	SELECT Ano = CASE WHEN MF.CalculoDiferidoActivo = 0 AND MF.CalculoDiferido = 0 THEN MF.Ano ELSE MF.AnoReferencia END
	      , Mes = CASE WHEN MF.CalculoDiferidoActivo = 0 AND MF.CalculoDiferido = 0 THEN MF.MesFiscal ELSE MF.MesFiscalReferencia END
		  , MF.NumProc, MF.Funcionario
		  , Encargos = SUM(ValorSegSocialEntPatronal)
          , MF.TipoVenc
	FROM MovimentosFuncionarios MF
	WHERE MF.TipoTabela < 3
	GROUP BY 
			CASE WHEN MF.CalculoDiferidoActivo = 0 AND MF.CalculoDiferido = 0 THEN MF.Ano ELSE MF.AnoReferencia END
	      , CASE WHEN MF.CalculoDiferidoActivo = 0 AND MF.CalculoDiferido = 0 THEN MF.MesFiscal ELSE MF.MesFiscalReferencia END,
			MF.NumProc, MF.Funcionario, MF.TipoVenc
) Encargos ON Encargos.Funcionario = M.Funcionario 
			AND Encargos.Ano = M.AnoReferencia
			AND Encargos.Mes = M.MesFiscalReferencia
			AND Encargos.NumProc = M.NumProc 
            AND Encargos.TipoVenc = M.TipoVenc
			
WHERE TipoTabela = 3 AND CodMov = (SELECT TOP 1 CodSegSocial FROM ParametrosRHP)
AND ROUND(IsNull(Encargos.Encargos,0),2) <> ROUND(M.ValorSegSocialEntPatronal,2)
AND M.Ano = {0} AND M.Mesfiscal = {1} AND M.Funcionario = '{2}'";
                            queryCorr = string.Format(queryCorr, parameters.Ano, parameters.Mes, funcionarioSql);

                            query.AppendLine(queryCorr);

                            // Everything for the employee goes to the database in one call, in the
                            // order appended.
                            this.UpdateData(company, query.ToString());

                            if (parameters.AgrupaMovDRi)
                            {
                                // Runs only after the batch for this employee has been written.
                                this.AgrupaMovimentosDri(company, parameters.Ano, parameters.Mes, false, funcLinhas.Key);
                            }

                            progressIndex += baseProgress * funcLinhas.Count();

                            if (progress != null)
                            {
                                progress(this, new ProgressChangedEventArgs((int)progressIndex, company.Codigo));
                            }

                            if (cancelArgs != null && cancelArgs.Cancel)
                            {
                                // Checked after each employee; the catch clauses that follow
                                // rethrow it untouched, so cancellation ends the whole run instead
                                // of being logged as a company error.
                                throw new OperationCanceledException();
                            }
                        }
                        catch (OperationCanceledException) { throw; }
                        catch (Exception ex)
                        {
                            Trace.TraceError(string.Format("Erro ao remover encargos na empresa {0} para o funcionário {1}: {2}", company.Codigo, funcLinhas.Key, ex.Message));
                            // Rethrowing abandons the company's remaining employees and its
                            // FixEncargosCBL call; the outer catch records the failure and moves
                            // to the next company.
                            throw new Exception(string.Format("Funcionário {0}: {1}.", funcLinhas.Key, ex.Message), ex);
                        }
                    }

                    // Runs once per company after all its employees, with no progress handler, so
                    // it adds nothing to the weighted progress; any error it raises is recorded by
                    // the catch below.
                    this.FixEncargosCBL(new List<Company> { company }, parameters.Ano, parameters.Mes, null, cancelArgs);

                    Trace.TraceInformation(string.Format("{0} - UpdateEncargosSS", company.Codigo));
                }
                catch (OperationCanceledException) { throw; }
                catch (Exception ex)
                {
                    errorsBuilder.AppendLine(string.Format("{0} - Erro ao efetuar correção: {1}.", company.Codigo, ex.Message));

                    companyErrors++;
                }
            }

            if (companyErrors > 0)
            {
                // Raised only after every company has been attempted.
                throw new Exception("Não foi possivel atualizar em todas em empresas: " + errorsBuilder.ToString());
            }
        }
    }
}
